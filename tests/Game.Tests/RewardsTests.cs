/*
 * Each test writes the JSON the local server should answer with Answer, starts one of dravaVex's
 * coroutines with Run and checks dravaVex's static fields, the URL and text of www1 and the status
 * in stream. RewardsServerFixture starts the server once for the whole class and xUnit disposes it
 * after the last test, so answer files written by one test stay in the folder for later ones; each
 * test therefore writes every answer it depends on.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;
using static UnityEngine.Host;

// dravaVex's calls, run as a caller runs the coroutine, against the rewards service stand-in
// started on a free loopback port with answers the test writes
public class RewardsServerFixture : IDisposable
{
	/// <summary>
	/// A fresh temporary folder per fixture; Dispose deletes it with every answer file in it.
	/// </summary>
	public readonly string DataFolder = Directory.CreateTempSubdirectory("rewards").FullName;
	readonly HttpListener m_Server;

	public RewardsServerFixture()
	{
		// Binding port 0 makes the OS choose a free loopback port, and the probe is stopped so the
		// server can take that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		m_Server = RewardsServer.Start(port, DataFolder);
		// The WWW_REWRITE value pairs the service's base address with the local server's, so the
		// calls reach it.
		Environment.SetEnvironmentVariable("WWW_REWRITE", "https://api.gamerewards.example=http://127.0.0.1:" + port);
	}

	public void Dispose()
	{
		// The listener closes before its folder is deleted.
		m_Server.Close();
		Directory.Delete(DataFolder, true);
	}
}

/// <summary>
/// xUnit creates a new instance for each test, so the constructor resets the app key and stream
/// before every test.
/// </summary>
public class RewardsTests : EngineTest, IClassFixture<RewardsServerFixture>
{
	const string Guid51 = "0123456789abcdef0123456789abcdef-device-00000000001";
	/// <summary>
	/// User fields shared by several answers; tests splice them into user objects.
	/// </summary>
	const string User = "\"username\":\"ann\",\"name\":\"Ann Lee\",\"nickname\":\"annie\",\"country\":\"IE\",\"gender\":1,\"userimg\":\"u.png\",\"usersmallimg\":\"s.png\",\"lastupdate\":\"2026-12-01\",\"level\":3,\"bedollars\":120.5,\"bescore\":45.5,\"messages\":2,\"unreadMessages\":1,\"pendingFriendRequest\":4,\"isverified\":true";
	readonly RewardsServerFixture m_Server;

	public RewardsTests(RewardsServerFixture server)
	{
		m_Server = server;
		dravaVex.setAppKey("app-key");
		// A new Status gives each test a fresh isDone and error.
		dravaVex.stream = new dravaVex.Status();
	}

	/// <summary>
	/// Each file is named for the service route it answers, as player serves both player/logout and
	/// player/submitscore.
	/// </summary>
	void Answer(string file, string json) { File.WriteAllText(Path.Combine(m_Server.DataFolder, file + ".json"), json); }

	/// <summary>
	/// Starts the routine on a new dravaVex component and steps 0.06 s, which these tests expect to
	/// cover the local request and the parsing.
	/// </summary>
	static void Run(IEnumerator routine)
	{
		new GameObject("Caller").AddComponent<dravaVex>().StartCoroutine(routine);
		StepFor(0.06f);
	}

	[Fact]
	public void DeviceLoginFillsThePlayerAndSavesTheProfile()
	{
		Answer("player_login", "{\"kind\":\"player\",\"guid\":\"" + Guid51 + "\",\"language\":{\"id\":2,\"name\":\"Irish\"},\"rank\":7,\"hasMission\":true}");
		Run(dravaVex.loginPlayer());

		// The player fields come straight from the answer, with rank read as a float.
		Assert.Equal(Guid51, dravaVex.player.guid);
		Assert.Equal(2, dravaVex.player.language.id);
		Assert.Equal("Irish", dravaVex.player.language.name);
		Assert.Equal(7.0f, dravaVex.player.rank);
		Assert.True(dravaVex.player.hasMision);
		// The login guid becomes the default profile, which later calls send as guid.
		Assert.Equal(Guid51, dravaVex.getDefaultProfile());
		// The app key set in the constructor is sent in the query.
		Assert.Contains("apikey=app-key", dravaVex.www1.url);
		Assert.True(dravaVex.stream.isDone);
		Assert.Equal("", dravaVex.stream.error);
	}

	[Fact]
	public void EmailLoginFillsTheLoggedUser()
	{
		Answer("user_byemail", "[{\"id\":\"u-7\"," + User + "}]");
		Answer("player_login", "{\"kind\":\"player\",\"guid\":\"" + Guid51 + "\",\"user\":{" + User + "}}");
		// Two answers are used: the user found by email gives userID, saved as PlayerID, and the
		// player login gives loginGUID and the logged user's fields.
		Run(dravaVex.loginPlayer("ann@example.com", "pw", dravaVex.logType.Null));
		// www1 holds the last request, whose query doesn't carry the password.
		Assert.DoesNotContain("password", dravaVex.www1.url);

		Assert.Equal("u-7", dravaVex.userID);
		Assert.Equal("u-7", PlayerPrefs.GetString("PlayerID"));
		Assert.Equal(Guid51, dravaVex.loginGUID);
		Assert.Equal("Ann Lee", dravaVex.logedUser.name);
		Assert.Equal("annie", dravaVex.logedUser.nickname);
		Assert.Equal("s.png", dravaVex.logedUser.usersmallimg);
		Assert.Equal(3, dravaVex.logedUser.level);
		Assert.Equal(45.5f, dravaVex.logedUser.bescore);
		Assert.True(dravaVex.stream.isDone);
	}

	[Fact]
	public void LogOutReachesTheService()
	{
		Answer("player", "{\"kind\":\"ok\"}");
		dravaVex.setDefaultProfile("g-1");
		Run(dravaVex.logOut());
		// logOut sends the default profile as guid and keeps the answer text in www1.
		Assert.Contains("player/logout/?", dravaVex.www1.url);
		Assert.Contains("guid=g-1", dravaVex.www1.url);
		Assert.Equal("{\"kind\":\"ok\"}", dravaVex.www1.text);
		Assert.True(dravaVex.stream.isDone);
	}

	[Fact]
	public void AchievementsOfTheAppAndOfThePlayer()
	{
		string app = "\"app\":{\"name\":\"Arcade App\",\"developerName\":\"Example Studio\",\"imageSmallUrl\":\"as.png\",\"imageURL\":\"a.png\"}";
		Answer("achievement", "[{" + app + ",\"achievement\":{\"bedollars\":10,\"isSecret\":false,\"name\":\"First\",\"id\":\"a-1\"},\"precentage\":100,\"status\":\"unlocked\",\"unlockDate\":\"2026-12-01\"},"
			+ "{" + app + ",\"achievement\":{\"bedollars\":25,\"isSecret\":true,\"name\":\"Star\",\"id\":\"a-2\"},\"precentage\":40,\"status\":\"locked\",\"unlockDate\":\"none\"}]");

		// App achievements merge the nested achievement and app objects; imageUrl takes the JSON
		// imageURL a.png, not imageSmallUrl.
		Run(dravaVex.getAchivement(dravaVex.Achivement.App));
		Assert.Equal(2, dravaVex.appAchivement.Length);
		Assert.Equal(new object[] { "a-2", "Star", 25.0f, true, "Arcade App", "Example Studio", "a.png" }, new object[] { dravaVex.appAchivement[1].id,
			dravaVex.appAchivement[1].name, dravaVex.appAchivement[1].bedollars, dravaVex.appAchivement[1].isSecret, dravaVex.appAchivement[1].app.name,
			dravaVex.appAchivement[1].app.developerName, dravaVex.appAchivement[1].app.imageUrl });

		dravaVex.setDefaultProfile("g-1");
		// The player call sends the default profile and adds precentage, status and unlockDate
		// from each entry.
		Run(dravaVex.getAchivement(dravaVex.Achivement.Player));
		Assert.Contains("guid=g-1", dravaVex.www1.url);
		Assert.Equal(2, dravaVex.playerAchivement.Length);
		Assert.Equal(new object[] { "a-1", "First", 10.0f, 100.0f, "unlocked", "2026-12-01" }, new object[] { dravaVex.playerAchivement[0].id,
			dravaVex.playerAchivement[0].name, dravaVex.playerAchivement[0].bedollars, dravaVex.playerAchivement[0].precentage,
			dravaVex.playerAchivement[0].status, dravaVex.playerAchivement[0].unlockDate });
	}

	[Fact]
	public void ContestsAllOrOnlyPublic()
	{
		Answer("app_contest_show", "[{\"codeID\":\"weekly\",\"isPublic\":true,\"name\":\"Weekly Cup\"},{\"codeID\":\"monthly\",\"isPublic\":false,\"name\":\"Monthly Cup\"}]");
		Run(dravaVex.getContest());
		Assert.Equal(new[] { "weekly", "monthly" }, Array.ConvertAll(dravaVex.contests, c => c.codeID));
		Assert.Equal(new[] { "Weekly Cup", "Monthly Cup" }, Array.ConvertAll(dravaVex.contests, c => c.name));
		Assert.Equal(new[] { true, false }, Array.ConvertAll(dravaVex.contests, c => c.isPublic));

		// onlyPublic is sent as True, the bool's text; no filtering happens here, so both contests
		// still come back.
		Run(dravaVex.getContest(true));
		Assert.Contains("onlyPublic=True", dravaVex.www1.url);
		Assert.Equal(2, dravaVex.contests.Length);
	}

	[Fact]
	public void LeaderboardsParsedAndResized()
	{
		Answer("app_leaderboard", "[{\"contest\":{\"codeID\":\"default\",\"isPublic\":true,\"name\":\"All Time\"},\"leaderboard\":["
			+ "{\"pos\":1,\"score\":9000,\"user\":{\"id\":\"u-1\",\"nickname\":\"annie\",\"usersmallimg\":\"a.png\"}},"
			+ "{\"pos\":2,\"score\":7500,\"user\":{\"id\":\"u-2\",\"nickname\":\"bop\",\"usersmallimg\":\"b.png\"}}]},"
			+ "{\"contest\":{\"codeID\":\"weekly\",\"isPublic\":false,\"name\":\"Weekly\"},\"leaderboard\":[{\"pos\":1,\"score\":4200,\"user\":{\"id\":\"u-2\",\"nickname\":\"bop\",\"usersmallimg\":\"b.png\"}}]}]");
		// The row count goes into the query; each contest becomes a highscores entry holding its
		// leaderboard.
		Run(dravaVex.getLeaderboard(10));
		Assert.Contains("rows=10", dravaVex.www1.url);
		Assert.Equal(new[] { "All Time", "Weekly" }, Array.ConvertAll(dravaVex.highscores, h => h.name));
		Assert.Equal(new[] { 2, 1 }, Array.ConvertAll(dravaVex.highscores, h => h.leaderboard.Length));
		dravaVex.Leaderboard second = dravaVex.highscores[0].leaderboard[1];
		// pos and score are read as floats and avLink takes usersmallimg.
		Assert.Equal(new object[] { 2.0f, 7500.0f, "u-2", "bop", "b.png" }, new object[] { second.position, second.score, second.user.id, second.user.nickname, second.user.avLink });

		// parseJSON with a flat leaderboard puts each entry's user fields into its user and leaves
		// no error.
		dravaVex.parseJSON("{\"leaderboard\":[{\"id\":\"u-1\",\"nickname\":\"annie\",\"usersmallimg\":\"a.png\",\"pos\":1,\"score\":9000},"
			+ "{\"id\":\"u-2\",\"nickname\":\"bop\",\"usersmallimg\":\"b.png\",\"pos\":2,\"score\":7500}]}");
		Assert.Equal("", dravaVex.stream.error);
		Assert.Equal(new[] { "annie", "bop" }, Array.ConvertAll(dravaVex.leaderboard, l => l.user.nickname));
		Assert.Equal(new[] { 9000.0f, 7500.0f }, Array.ConvertAll(dravaVex.leaderboard, l => l.score));

		// resizeArray returns new Leaderboard objects, not the same references.
		dravaVex.Leaderboard[] copy = dravaVex.resizeArray(dravaVex.leaderboard);
		Assert.Equal("bop", copy[1].user.nickname);
		Assert.NotSame(dravaVex.leaderboard[1], copy[1]);

		// Of 52 entries the one with a null nickname is dropped: 51 remain, copy[3] holds score 4
		// and copy[50] the last, p51.
		dravaVex.Leaderboard[] many = new dravaVex.Leaderboard[52];
		for(int i = 0; i < many.Length; i++)
			many[i] = new dravaVex.Leaderboard { score = i, user = new dravaVex.User { nickname = i == 3 ? null : "p" + i } };
		copy = dravaVex.resizeArray(many);
		Assert.Equal(51, copy.Length);
		Assert.Equal(4.0f, copy[3].score);
		Assert.Equal("p51", copy[50].user.nickname);
	}

	[Fact]
	public void MarketAnswersAndTheMarketPage()
	{
		Answer("vgood", "{\"categories\":[\"hats\"]}");
		Answer("marketplace", "{\"items\":[]}");
		dravaVex.setDefaultProfile("g-1");
		Run(dravaVex.getMarketCh());
		Assert.Equal("{\"categories\":[\"hats\"]}", dravaVex.www1.text);
		// market(true) sends the default profile; the category overload with false sends no guid.
		Run(dravaVex.market(true));
		Assert.Contains("guid=g-1", dravaVex.www1.url);
		Assert.Equal("{\"items\":[]}", dravaVex.www1.text);
		Run(dravaVex.market("hats", false));
		Assert.Contains("category=hats", dravaVex.www1.url);
		Assert.DoesNotContain("guid", dravaVex.www1.url);

		StringWriter printed = new StringWriter();
		TextWriter console = Console.Out;
		// The host reports Application.OpenURL on the console, so stdout is captured and put back
		// before asserting.
		Console.SetOut(printed);
		dravaVex.loginGUID = "login-1";
		// openMarket uses loginGUID and the app key, not the default profile g-1.
		dravaVex.openMarket();
		Console.SetOut(console);
		Assert.Contains("OpenURL: https://www.gamerewards.example/m/marketplace.html?guid=login-1&apikey=app-key", printed.ToString());
	}

	[Fact]
	public void SetUserPostsTheForm()
	{
		Answer("user_set", "{\"kind\":\"user\",\"id\":\"u-9\"}");
		// Null is passed for the fields left out; the answer text stays in www1.
		Run(dravaVex.setUser("new@example.com", "pw", null, "IE", "1", "newbie", "New Player", null));
		Assert.Equal("{\"kind\":\"user\",\"id\":\"u-9\"}", dravaVex.www1.text);
		Assert.Equal("", dravaVex.stream.error);
		Assert.True(dravaVex.stream.isDone);
	}

	[Fact]
	public void UsersByMailAndByDevice()
	{
		Answer("user_byemail", "[{\"id\":\"u-7\"," + User + "},{\"id\":\"u-8\"," + User.Replace("Ann Lee", "Bo Park").Replace("annie", "bop") + "}]");
		Run(dravaVex.getUserByMail("ann@example.com", "pw"));
		// The email is URL-encoded, @ becoming %40, and the password is left out of the query.
		Assert.Contains("email=ann%40example.com", dravaVex.www1.url);
		Assert.DoesNotContain("password", dravaVex.www1.url);
		// userMail is filled from the first entry.
		Assert.Equal(new object[] { "Ann Lee", "annie", "IE", 1, 3, 120.5f, 45.5f, 2, 1, 4, true }, new object[] { dravaVex.userMail.name,
			dravaVex.userMail.nickname, dravaVex.userMail.country, dravaVex.userMail.gender, dravaVex.userMail.level, dravaVex.userMail.bedollars,
			dravaVex.userMail.bescore, dravaVex.userMail.messages, dravaVex.userMail.unreadMessages, dravaVex.userMail.pendingFriendRequest, dravaVex.userMail.isVerified });

		// The device query reads the same user_byemail answer, so both users come back; bedollars
		// is equal because only name and nickname were changed.
		Run(dravaVex.getUsersByID());
		Assert.Contains("deviceUDID=" + dravaVex.getUID(), dravaVex.www1.url);
		Assert.Equal(new[] { "Ann Lee", "Bo Park" }, Array.ConvertAll(dravaVex.usersUIID, u => u.name));
		Assert.Equal(new[] { "annie", "bop" }, Array.ConvertAll(dravaVex.usersUIID, u => u.nickname));
		Assert.Equal(new[] { 120.5f, 120.5f }, Array.ConvertAll(dravaVex.usersUIID, u => u.bedollars));
		Assert.True(dravaVex.usersUIID[1].isVerified);
	}

	[Fact]
	public void EveryVirtualGoodsCallFillsTheGoods()
	{
		Answer("vgood", "[{\"bedollars\":5,\"description\":\"A bone hat\",\"descriptionSmall\":\"Hat\",\"enddate\":\"2027-01-31\",\"getRealURL\":\"r1\",\"id\":\"v-1\",\"imageSmallUrl\":\"s1\",\"imageUrl\":\"i1\",\"name\":\"Bone Hat\",\"showURL\":\"w1\",\"startdate\":\"2026-12-01\"},"
			+ "{\"bedollars\":15,\"description\":\"A gold collar\",\"descriptionSmall\":\"Collar\",\"enddate\":\"2027-02-28\",\"getRealURL\":\"r2\",\"id\":\"v-2\",\"imageSmallUrl\":\"s2\",\"imageUrl\":\"i2\",\"name\":\"Gold Collar\",\"showURL\":\"w2\",\"startdate\":\"2026-12-02\"},"
			+ "{\"bedollars\":25,\"description\":\"A ruby ball\",\"descriptionSmall\":\"Ball\",\"enddate\":\"2027-03-31\",\"getRealURL\":\"r3\",\"id\":\"v-3\",\"imageSmallUrl\":\"s3\",\"imageUrl\":\"i3\",\"name\":\"Ruby Ball\",\"showURL\":\"w3\",\"startdate\":\"2026-12-03\"}]");
		dravaVex.setDefaultProfile("g-1");
		// Six calls that read the vgood answer, ending with the one that names its guid.
		foreach(IEnumerator call in new[] { dravaVex.VGoods(false), dravaVex.VGoods(true), dravaVex.vGoodShowByUser(true, false), dravaVex.vGoodByUser(5), dravaVex.vGoodByGUID(), dravaVex.vGoodByGUID("g-2") })
		{
			// Emptied before each call so each assert proves that call filled the list itself.
			dravaVex.vGoods = new dravaVex.VGood[0];
			Run(call);
			Assert.Equal(new[] { "v-1", "v-2", "v-3" }, Array.ConvertAll(dravaVex.vGoods, v => v.id));
		}
		Assert.Contains("vgood/byguid/g-2/", dravaVex.www1.url);
		dravaVex.VGood collar = dravaVex.vGoods[1];
		// bedollars is read as a float; the other fields are kept as text.
		Assert.Equal(new object[] { 15.0f, "A gold collar", "Collar", "2027-02-28", "r2", "s2", "i2", "Gold Collar", "w2", "2026-12-02" }, new object[] { collar.bedollars,
			collar.description, collar.descriptionSmall, collar.enddate, collar.getRealURL, collar.imageSmallUrl, collar.imageUrl, collar.name, collar.showURL, collar.startdate });
	}

	[Fact]
	public void ScoresSubmittedWithAndWithoutAKind()
	{
		Answer("player", "{\"kind\":\"ok\"}");
		dravaVex.setDefaultProfile("g-1");
		Run(dravaVex.submitScore(1200));
		Assert.Contains("player/submitscore/?", dravaVex.www1.url);
		// The default profile comes before lastScore.
		Assert.Contains("guid=g-1&lastScore=1200", dravaVex.www1.url);
		Run(dravaVex.submitScore(900, "weekly"));
		Assert.Contains("lastScore=900", dravaVex.www1.url);
		// With a kind, codeID goes last in the query.
		Assert.EndsWith("codeID=weekly", dravaVex.www1.url);
	}

	[Fact]
	public void ProfileKeysAndHelpers()
	{
		// Md5Sum gives the 32 lowercase hex digits of the MD5 digest.
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", dravaVex.Md5Sum("abc"));
		// getUID is 32 characters and returns the same value on a second call.
		string uid = dravaVex.getUID();
		Assert.Equal(32, uid.Length);
		Assert.Equal(uid, dravaVex.getUID());

		// The default profile reads empty when unset and again after deleteDefaultProfile.
		Assert.Equal("", dravaVex.getDefaultProfile());
		dravaVex.setDefaultProfile("g-1");
		Assert.Equal("g-1", dravaVex.getDefaultProfile());
		dravaVex.deleteDefaultProfile();
		Assert.Equal("", dravaVex.getDefaultProfile());
		// The global key is stored and read back unchanged.
		dravaVex.setGlobalKey("ann@example.com");
		Assert.Equal("ann@example.com", dravaVex.getGlobalKey());

		dravaVex.stream.error = "old";
		// closeConection clears the error and marks the stream not done, while Clear clears it and
		// marks it done.
		dravaVex.closeConection();
		Assert.False(dravaVex.stream.isDone);
		Assert.Equal("", dravaVex.stream.error);
		dravaVex.stream.error = "old";
		dravaVex.Clear();
		Assert.True(dravaVex.stream.isDone);
		Assert.Equal("", dravaVex.stream.error);
	}

	[Fact]
	public void ErrorAnswersSetTheStreamError()
	{
		string error = "{\"kind\":\"error\",\"message\":\"denied\"}";
		Answer("player_login", error);
		Answer("user_byemail", error);
		Answer("vgood", error);
		Answer("user_set", error);

		Run(dravaVex.loginPlayer());
		// An answer of kind error sets the error to the fixed prefix plus the whole body, and the
		// guid is not saved as the default profile.
		Assert.Equal("Error Ocurrend:" + error, dravaVex.stream.error);
		Assert.Equal("", dravaVex.getDefaultProfile());

		dravaVex.stream.error = "";
		// A failed email login saves no PlayerID but still marks the stream done.
		Run(dravaVex.loginPlayer("ann@example.com", "bad", dravaVex.logType.passUID));
		Assert.Equal("Error Ocurrend:" + error, dravaVex.stream.error);
		Assert.False(PlayerPrefs.HasKey("PlayerID"));
		Assert.True(dravaVex.stream.isDone);

		dravaVex.stream.error = "";
		Run(dravaVex.vGoodConvert("u-7", "v-1"));
		Assert.Equal("Error Ocurrend:" + error, dravaVex.stream.error);

		dravaVex.stream.error = "";
		// With empty and null fields setUser reports the connection failure text, not the
		// service's error answer.
		Run(dravaVex.setUser("", null, null, null, null, null, null, null));
		Assert.Equal("Failed To Connect at Server", dravaVex.stream.error);
	}
}
