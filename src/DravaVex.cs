/*
 * Wraps a remote rewards REST service for a Unity game. Static coroutines build request URLs that
 * carry the app key set by setAppKey, yield on a WWW request, and pass the response text to
 * hand-written parsers. Those parsers fill static fields such as player, logedUser, contests,
 * highscores and vGoods. No JSON library is used: the parsers find keys with IndexOf and read
 * values at fixed character offsets through readToken, readfloatToken and readBoolToken. Progress
 * is reported through the shared stream object, whose isDone flag most requests clear before
 * sending and a parser or the coroutine sets again, while readOutput copies error replies into
 * stream.error. The player GUID and a generated device id persist across sessions in PlayerPrefs
 * and, on Android, in a file on external storage.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System;


public class dravaVex

    : MonoBehaviour {


	/// <summary>
	/// Every coroutine and parser writes this one instance, so its values describe whichever
	/// request touched it last.
	/// </summary>
	public static Status stream = new Status ();
	/// <summary>
	/// Filled by parseJSON, sized by the number of quoted id keys in the reply; parseLeaderboard
	/// fills highscores instead of this array.
	/// </summary>
	public static Leaderboard[] leaderboard ;



	
    /// <summary>
    /// Filled by parseJSONLogin; its guid also becomes the stored default profile when none was
    /// saved before.
    /// </summary>
    public static Player player = new Player();
    /// <summary>
    /// Concatenated into every service URL except the one in vGoodConvert; a null key is
    /// concatenated as empty text, so setAppKey should run before any request.
    /// </summary>
    public static string appKey;
    /// <summary>
    /// Filled by parseJSONLoginComplex after the credential login.
    /// </summary>
    public static user logedUser = new user();
    /// <summary>
    /// Filled by jsonGetUserX from the by-email lookup in getUserByMail.
    /// </summary>
    public static user userMail = new user();
    /// <summary>
    /// Replaced by jsonGetUser with one entry per nickname occurrence counted in the reply.
    /// </summary>
    public static user[] usersUIID = new user[0];
	public static Contest[] contests = new Contest[0];
	public static AppAchivement[] appAchivement = new AppAchivement[0];
	public static PlayerAchivement[] playerAchivement = new PlayerAchivement[0];
	/// <summary>
	/// Double-quote character used to wrap key names in searches, so a lookup for id looks for id
	/// enclosed in quotes rather than the bare letters.
	/// </summary>
	public static char tokenX = '"';
	/// <summary>
	/// Holds the request started most recently by any coroutine here; market, getMarketCh and
	/// submitScore do not parse their replies, so callers read www1.text once those coroutines
	/// finish.
	/// </summary>
	public static WWW www1;
	public static Highscores[] highscores = new Highscores[0];
	/// <summary>
	/// Set only by the credential login through parseCustomGUID, and read by openMarket.
	/// </summary>
	public static string loginGUID ;
	/// <summary>
	/// Account id from the by-email lookup in the credential login, also saved under the PlayerID
	/// preference; vGoodShowByUser and vGoodByUser send it as userExt. It stays null until that
	/// login succeeds.
	/// </summary>
	public static string userID =null;
	public static VGood[] vGoods = new VGood[0];
   

	/// <summary>
	/// Profile fields read from user JSON. jsonGetUser fills all of them, while
	/// parseJSONLoginComplex leaves gender, isVerified and the three message counts at their
	/// defaults.
	/// </summary>
	public class user
	{
		public string name;
		public string nickname;
		public string country;
		public int gender;
		public string userimg;
		public string usersmallimg;
		public bool isVerified;
		public string lastUpdate;
		public int level;
		public float bedollars;
		public float bescore;
		public int messages;
		public int unreadMessages;
		public int pendingFriendRequest;
	}
	
	/// <summary>
	/// Selects the credential login variant: passUID also sends the device id from getUID and
	/// codeID=default.
	/// </summary>
	public enum logType
	{
		Null,passUID
	}

	/// <summary>
	/// One entry of the app-wide achievement list built by parseAppAchivement; app holds the owning
	/// app's name, developer and images.
	/// </summary>
	public class AppAchivement
	{
		 public float bedollars;
		 public string id;
		 public bool isSecret;
		 public string name;
		 public App app ;
	}


	/// <summary>
	/// One achievement together with the player's progress, built by parsePlayerAchivement;
	/// precentage and unlockDate keep their defaults when the reply lacks those keys.
	/// </summary>
	public class PlayerAchivement
	{
		public float bedollars;
		public string id;
		public bool isSecret;
		public string name;
		public float precentage;
		public string status;
		public string unlockDate;

	}
	public class App
	{
		public string developerName;
		public string imageSmallUrl;
		public string imageUrl;
		public string name;
	}

	/// <summary>
	/// Chooses which list getAchivement requests and which parser fills it.
	/// </summary>
	public enum Achivement {App,Player}

	/// <summary>
	/// Filled by parseJSONLogin; language is always replaced, but its fields, rank and hasMision
	/// are set only when their keys appear.
	/// </summary>
	public class Player
	{
		public string guid;
		public Language language;
		public float rank;
		public bool hasMision;
	}

	public class Language
	{
		public int id;
		public string name;
	}

	/// <summary>
	/// One ranked row; the parsers fill user.avLink from the usersmallimg key.
	/// </summary>
	public class Leaderboard
	{
		public float position;
		public float score;
		public User user;
	}

	/// <summary>
	/// One contest block from parseLeaderboard, carrying its own rows.
	/// </summary>
	public class Highscores
	{
		public Leaderboard[] leaderboard;
		public string  codeID;
		public bool  isPublic;
		public string name;
	}

	/// <summary>
	/// A virtual good as read by parseVGood; every field except bedollars is kept as text,
	/// including both dates.
	/// </summary>
	public class VGood
	{
		public float bedollars;
		public string  description;
		public string  descriptionSmall;
		public string  enddate;
		public string getRealURL;
		public string  id;
		public string  imageSmallUrl;
		public string  imageUrl;
		public string  name;
		public string  showURL;
		public string startdate;
	}

	public class User
	{
		public string id;
		public string avLink;
		public string nickname;
	}

	/// <summary>
	/// Clear and closeConection both empty error, but Clear sets isDone to true and closeConection
	/// sets it to false.
	/// </summary>
	public class Status
	{
		public string error ="";
		public bool isDone= false;

	}

	public class Contest
	{
		public string codeID;
		public bool isPublic;
		public string name;
	}

		


		/// <summary>
		/// Requests the virtual-good category list and leaves the reply unparsed in www1; isDone is
		/// cleared here and is not set again by this method.
		/// </summary>
		public static IEnumerator getMarketCh()
	{



		stream.isDone = false;

		www1 = new WWW("https://api.gamerewards.example/api/rest/vgood/show/categories/?X-Drarolix-Header-apikey=" +appKey+"&X-Drarolix-NoHeader=&X-DRAROLIX-SDK-VERSION=1.0-unity");
		yield return www1; 


	}
		









		/// <summary>
		/// Gets the achivements
		/// </summary>
		/// <returns>The achivements.</returns>
		/// <param name="achivement">Achivement.</param>

		 public static IEnumerator getAchivement(Achivement achivement)
			{              

	
							stream.isDone = false;

						 

							// The Player branch identifies the player by the stored default GUID
							// and fills playerAchivement; the App branch sends only the app key
							// and fills appAchivement.
							if(achivement == Achivement.Player)
							{
									string GUID =getDefaultProfile();
								www1 = new WWW ("https://api.gamerewards.example/api/rest/achievement/?X-Drarolix-Header-apikey=" + appKey + "&X-Drarolix-NoHeader=&X-Drarolix-Header-guid="+GUID +"&X-DRAROLIX-SDK-VERSION=1.0-unity");
								yield return www1;
								parsePlayerAchivement (www1.text);
							}

							else
							{
								
								www1 = new WWW ("https://api.gamerewards.example/api/rest/achievement/?X-Drarolix-Header-apikey=" + appKey + "&X-Drarolix-NoHeader=&X-DRAROLIX-SDK-VERSION=1.0-unity");
								yield return www1;
								parseAppAchivement (www1.text);
							}





			}

		/// <summary>
		/// Gets the contest.
		/// </summary>
		/// <returns>The contest.</returns>
		public static IEnumerator getContest()

		{

			
			stream.isDone = false;

			// Both overloads parse into contests; this one omits the onlyPublic filter.
			www1 = new WWW ("https://api.gamerewards.example/api/rest/app/contest/show/?X-Drarolix-Header-apikey=" + appKey + "&X-Drarolix-NoHeader=&X-DRAROLIX-SDK-VERSION=1.0-unity");
			yield return www1;
			parseJsonContest (www1.text);


		}

		/// <summary>
		/// Gets the contest.
		/// </summary>
		/// <returns>The contest.</returns>
		public static IEnumerator getContest(bool _public)
			
		{
			
			
			stream.isDone = false;
			
			// A bool concatenated into a string becomes True or False, so the filter is sent with
			// that capitalisation.
			www1 = new WWW ("https://api.gamerewards.example/api/rest/app/contest/show/?X-Drarolix-Header-apikey=" + appKey + "&X-Drarolix-NoHeader=&X-Drarolix-Header-onlyPublic=" +   _public + "&X-DRAROLIX-SDK-VERSION=1.0-unity");
			yield return www1;
			parseJsonContest (www1.text);
			
			
		}









		public static IEnumerator getLeaderboard (int limit){

			 
				stream.isDone = false;

				www1 = new WWW ("https://api.gamerewards.example/api/rest/app/leaderboard/?X-Drarolix-Header-apikey=" + appKey + "&X-Drarolix-NoHeader=&start=0&rows=" +   limit +"&X-DRAROLIX-SDK-VERSION=1.0-unity");
				yield return www1;
						// The reply is grouped by contest into highscores, not into the static
						// leaderboard array.
						parseLeaderboard (www1.text);										

	}





		public static IEnumerator loginPlayer()
			{
				
						stream.isDone = false;
				
							string guid = getDefaultProfile();

							// With no stored GUID the request goes out without a guid parameter;
							// parseJSONLogin then saves the returned guid, so later calls take the
							// else branch.
							if(guid== ""){
								www1 = new WWW ("https://api.gamerewards.example/api/rest/player/login/?X-Drarolix-Header-apikey=" + appKey + "&X-Drarolix-NoHeader=&X-DRAROLIX-SDK-VERSION=1.0-unity");
							}
							else{
								www1 = new WWW ("https://api.gamerewards.example/api/rest/player/login/?X-Drarolix-Header-apikey=" + appKey + "&X-Drarolix-NoHeader=&X-Drarolix-Header-guid="+guid+"&X-DRAROLIX-SDK-VERSION=1.0-unity");
							}
						yield return www1;
							parseJSONLogin (www1.text);
						
							// Runs after the parser in the same step, so a reply whose kind is
							// error ends with isDone true and stream.error set.
							readOutput (www1.text);
			}




		public static IEnumerator loginPlayer(string user ,string password, logType type)
			{
		
					stream.isDone = false;
					
					// First step: look up the account by email and password. The second step below
					// logs the player in with that account's id.
					www1 = requestUserByMail(user, password);
					yield return www1;
					// A reply with no quoted id key counts as failure; isDone is set here because
					// no parser runs on this path.
					if (www1.text.IndexOf (tokenX + "id" + tokenX) == -1) {stream.error = "Failed To Connect at Server"; readOutput (www1.text); stream.isDone = true; yield break;}
					// IndexOf("id") + 5 passes the two letters, the closing quote, the colon and
					// the value's opening quote, landing on the first character of the id.
					string ID = readToken (www1.text, www1.text.IndexOf ("id") + 5);
					userID = ID;
					PlayerPrefs.SetString("PlayerID",ID);


					string defaultGuid =getDefaultProfile();

					// Both branches send the stored GUID (empty text when none is saved) and the
					// account id as userExt; passUID also adds the device id and codeID=default.
					if(type == logType.Null)
							{
						
								WWW login = new WWW ("https://api.gamerewards.example/api/rest/player/login/?X-Drarolix-Header-apikey=" + appKey + "&X-Drarolix-NoHeader=&X-Drarolix-Header-guid="+defaultGuid+"&X-Drarolix-Header-userExt="+ID+"&X-DRAROLIX-SDK-VERSION=1.0-unity");
								yield return login;
								
								// loginGUID is a fixed-width slice after the guid key, while
								// parseJSONLoginComplex fills logedUser and decides whether isDone
								// is set.
								loginGUID = parseCustomGUID (login.text);
								parseJSONLoginComplex (login.text);
								readOutput (login.text);
							}

					

						else{

								string UID = getUID();
								WWW login = new WWW ("https://api.gamerewards.example/api/rest/player/login/?X-Drarolix-Header-apikey=" + appKey + "&X-Drarolix-NoHeader=&X-Drarolix-Header-guid="+defaultGuid+"&X-Drarolix-Header-userExt="+ID+"&X-Drarolix-Header-deviceUUID="+UID+"&X-DRAROLIX-SDK-VERSION=1.0-unity"+"&X-Drarolix-Header-codeID=default");
								yield return login;



			

								loginGUID = parseCustomGUID (login.text);
								parseJSONLoginComplex (login.text);
								readOutput (login.text);
						}



			}

		public static IEnumerator logOut()

		{
			
			stream.isDone = false;
			
				string guid = getDefaultProfile ();
			
			// The reply is not inspected, and the stored profile is kept; deleteDefaultProfile is
			// what removes it.
			www1 = new WWW ("https://api.gamerewards.example/api/rest/player/logout/?X-Drarolix-Header-apikey=" + appKey+"&X-Drarolix-NoHeader=&X-Drarolix-Header-guid=" + guid +"&X-DRAROLIX-SDK-VERSION=1.0-unity");
			yield return www1;
			
			stream.isDone = true;
			
			
		}

	/// <summary>
	/// stream is never touched here, so callers wait on the coroutine itself and then read
	/// www1.text.
	/// </summary>
	public static IEnumerator market(bool passGIUD)
	{
		
		
		
		string guid = getDefaultProfile ();

		// The GUID is sent only when the caller asks for it and one is stored; otherwise the URL
		// without a guid is used.
		if (passGIUD && guid!= "") {
						www1 = new WWW ("https://api.gamerewards.example/api/rest/marketplace/?X-Drarolix-Header-apikey=" + appKey+ "&X-Drarolix-guid=" + guid + "&X-Drarolix-NoHeader=&X-DRAROLIX-SDK-VERSION=1.0-unity");
						yield return www1;



				}
				else{
						www1 = new WWW ("https://api.gamerewards.example/api/rest/marketplace/?X-Drarolix-Header-apikey=" + appKey + "&X-Drarolix-NoHeader=&X-DRAROLIX-SDK-VERSION=1.0-unity");
						yield return www1;
			

			}

		
		
		
	}

	/// <summary>
	/// Makes the same GUID choice as market(bool), with category inserted into both URLs as given.
	/// </summary>
	public static IEnumerator market(string category , bool passGUID)
		{
			
			
			
				string guid = getDefaultProfile ();
				if(passGUID && guid!= "")
			{
					www1 = new WWW ("https://api.gamerewards.example/api/rest/marketplace/?X-Drarolix-Header-apikey=" + appKey + "&X-Drarolix-category="+category+"&X-Drarolix-guid=" + guid + "&X-Drarolix-NoHeader=&X-DRAROLIX-SDK-VERSION=1.0-unity");
				yield return www1;

				
					
			}
				else{
					www1 = new WWW ("https://api.gamerewards.example/api/rest/marketplace/?X-Drarolix-Header-apikey=" + appKey + "&X-Drarolix-category="+category+ "&X-Drarolix-NoHeader=&X-DRAROLIX-SDK-VERSION=1.0-unity");
					yield return www1;
					
					
				}
				
				
				
				
		}

	public static IEnumerator setUser(string email,string password, string address, string country, string gender, string nickname,string name,string immageURL)
	{
		
		
		
		stream.isDone = false;
		
		 WWWForm form = new WWWForm();
			form.AddField("email",email);

			// Email is always sent; every other field is added only when it is non-null, so
			// passing null leaves that field out of the form.
			if(address!= null) form.AddField("address",address);
			if(country!= null) form.AddField("country",country );
			if (gender != null)form.AddField("gender",gender);
			if (nickname!= null)form.AddField("nickname",nickname);
			if (name!= null)form.AddField("name",name);
			if (password!= null)form.AddField("password",password);
			if (immageURL!= null)form.AddField("immageURL",immageURL);

                // Supplying form data makes this a POST that carries the form's headers.
                www1 = new WWW("https://api.gamerewards.example/api/rest/user/set/?X-Drarolix-Header-apikey="+appKey+"&X-Drarolix-NoHeader=&X-DRAROLIX-SDK-VERSION=1.0-unity", form.data, form.headers);
		yield return www1;

		// isDone and error are both set in this same step after the reply arrives, and a reply
		// with no quoted id key is reported as a connection failure.
		stream.isDone = true;
			if(www1.text.IndexOf(tokenX + "id"+tokenX) == -1)
			{stream.error = "Failed To Connect at Server";}


	}
			
			public static IEnumerator getUserByMail(string user, string password)
						{

							stream.isDone = false;

								www1 = requestUserByMail(user, password);
								yield return www1;
			
								// jsonGetUserX sets isDone whether or not the reply holds a user.
								jsonGetUserX(www1.text);
						
				}

			// the user by email, with the password in the POST body rather than the URL
			static WWW requestUserByMail(string user, string password)
			{
				WWWForm form = new WWWForm();
				form.AddField("X-Drarolix-Header-password",password);
				// The email is URL-escaped because it can contain characters such as @ or +.
				return new WWW ("https://api.gamerewards.example/api/rest/user/byemail/?X-Drarolix-Header-apikey=" + appKey + "&X-Drarolix-NoHeader=&X-Drarolix-Header-email="+WWW.EscapeURL(user)+"&X-DRAROLIX-SDK-VERSION=1.0-unity", form.data, form.headers);
			}




					/// <summary>
					///  This is the function to obtain a list of users registred on this device.
					/// </summary>
					/// <returns>The users by device ID.</returns>
					
					

				
					public static IEnumerator getUsersByID()
							{

									// On first use on a device, getUID also creates and stores the
									// id; the reply fills usersUIID through jsonGetUser.
									string deviceID = getUID();

											www1 = new WWW ("https://api.gamerewards.example/api/rest/user/byemail/?X-Drarolix-Header-apikey=" + appKey + "&X-Drarolix-NoHeader=&X-Drarolix-Header-deviceUDID="+deviceID+"&X-DRAROLIX-SDK-VERSION=1.0-unity");
											yield return www1;

											jsonGetUser(www1.text);

								}





			//Virtual Goods MAnager

	



	
	
	public static IEnumerator VGoods(bool typo)
	{
		
		
		
		// typo false sends the stored GUID and typo true omits it; both branches parse into vGoods
		// through parsebyUser.
		if (typo == false) {

			stream.isDone = false;

			string guid = getDefaultProfile ();


						www1 = new WWW ("https://api.gamerewards.example/api/rest/vgood/privatevgood/show?X-Drarolix-Header-apikey=" + appKey+ "&X-Drarolix-NoHeader=&X-Drarolix-Header-guid=" + guid + "&X-DRAROLIX-SDK-VERSION=1.0-unity");
						yield return www1;
						parsebyUser (www1.text);



				} else {
				stream.isDone = false;
				www1 = new WWW ("https://api.gamerewards.example/api/rest/vgood/privatevgood/show?X-Drarolix-Header-apikey=" + appKey+ "&X-Drarolix-NoHeader=&X-DRAROLIX-SDK-VERSION=1.0-unity");
				yield return www1;
				parsebyUser (www1.text);

		}
		

		
		
		
	}


	public static IEnumerator vGoodShowByUser(bool justPrivate, bool onlyConverted)
	{


		stream.isDone = false;
				
				// Depends on userID from a credential login, and sends an empty userExt while
				// userID is null. Both bools go out as True or False.
				www1 = new WWW ("https://api.gamerewards.example/api/rest/vgood/show/byuser/?X-Drarolix-Header-apikey=" + appKey+ "&X-Drarolix-NoHeader=&X-Drarolix-Header-userExt="+userID+"&X-Drarolix-Header-onlyConverted="+onlyConverted+"&X-Drarolix-Header-justPrivate="+justPrivate+"&X-DRAROLIX-SDK-VERSION=1.0-unity");
				yield return www1;
				parsebyUser (www1.text);
				
				
				
		
		
		
	}
	


	public static IEnumerator vGoodByUser (int rows)


	{
		
		
		stream.isDone = false;
		
		// Also keyed on userID; the rows count and a fixed allowBanner=false are appended after
		// the version parameter.
		www1 = new WWW ("https://api.gamerewards.example/api/rest/vgood/byuser/?X-Drarolix-Header-apikey=" + appKey+ "&X-Drarolix-NoHeader=&X-Drarolix-Header-userExt="+userID+"&X-DRAROLIX-SDK-VERSION=1.0-unity"+"&X-Drarolix-Header-rows="+rows+"&X-Drarolix-Header-allowBanner=false");
		yield return www1;
		parsebyUser (www1.text);
		

		
	}

	public static IEnumerator vGoodByGUID ()

	{
		
		
		stream.isDone = false;
			string guid = getDefaultProfile ();


					// Here the GUID is a path segment rather than a query parameter, so an empty
					// stored GUID gives an empty segment.
					www1 = new WWW ("https://api.gamerewards.example/api/rest/vgood/byguid/"+guid+"/?X-Drarolix-Header-apikey=" + appKey+  "&X-Drarolix-NoHeader=&X-DRAROLIX-SDK-VERSION=1.0-unity");
					yield return www1;
					parsebyUser (www1.text);



				
				
		
	}

	/// <summary>
	/// Makes the same request for any GUID the caller supplies.
	/// </summary>
	public static IEnumerator vGoodByGUID (string guid)

	{
		
		
		stream.isDone = false;
		
		www1 = new WWW ("https://api.gamerewards.example/api/rest/vgood/byguid/"+guid+"/?X-Drarolix-Header-apikey=" + appKey+  "&X-Drarolix-NoHeader=&X-DRAROLIX-SDK-VERSION=1.0-unity");
		yield return www1;
		parsebyUser (www1.text);
		
		
		
		
		
	}



	public static IEnumerator vGoodConvert (string userID , string vGoodID)
		
	{
		
		
		
		
		// This URL carries no app key or version parameter, and the userID parameter hides the
		// static field of the same name. Only readOutput inspects the reply, so isDone is left
		// unchanged.
		WWW convert = new WWW ("https://api.gamerewards.example/api/rest/vgood/convert/" + vGoodID +"/"+ userID);
		yield return convert;
		readOutput (convert.text);
		
		
		
	}

	public static IEnumerator submitScore (float score)
		{

					string guid = getDefaultProfile ();



				
				// The score is concatenated using float's default string form, and the reply stays
				// unparsed in www1.
				www1 = new WWW ("https://api.gamerewards.example/api/rest/player/submitscore/?X-Drarolix-Header-apikey=" + appKey+ "&X-Drarolix-NoHeader=&X-Drarolix-Header-guid="+ guid +"&lastScore="+score +"&X-DRAROLIX-SDK-VERSION=1.0-unity");

					yield return www1;

		}


	public static IEnumerator submitScore (float score, string kind)

	{
		
		string guid = getDefaultProfile ();
		
		
		
		
		// kind is sent as codeID, the same key that parseLeaderboard reads for each contest.
		www1 = new WWW ("https://api.gamerewards.example/api/rest/player/submitscore/?X-Drarolix-Header-apikey=" + appKey+ "&X-Drarolix-NoHeader=&X-Drarolix-Header-guid="+ guid +"&lastScore="+score +"&X-DRAROLIX-SDK-VERSION=1.0-unity"+"&X-Drarolix-Header-codeID="+kind);
		
		yield return www1;
		
	}


			


		
			public static void parseJSONLogin(string JSON1)

		{

						// The test uses > 0, so a reply that begins with the letters guid counts
						// as lacking the key.
						if (JSON1.IndexOf("guid") > 0) {


									player.language = new Language ();
									// Offset 8 covers the opening quote, guid, the closing quote,
									// the colon and the value's opening quote (1 + 4 + 1 + 1 + 1),
									// so readToken starts on the GUID's first character and stops
									// at the next quote.
									player.guid = readToken (JSON1, JSON1.IndexOf (tokenX + "guid") + 8);
													if (JSON1.IndexOf ("language") != -1) {
															// findToken gives the closing quote of the first key
															// that equals id, and + 2 passes that quote and the
															// colon. The float is turned back into text for
															// int.Parse, so 3 goes from 3f to "3" to 3.
															player.language.id = int.Parse (readfloatToken (JSON1, findToken (JSON1, "id") + 2) + "");
															player.language.name = readToken (JSON1, JSON1.IndexOf ("name") + 7);
													}
									if (JSON1.IndexOf ("rank") != -1) {
															// Offset 6 is rank (4) plus the closing quote and
															// the colon; the number is read up to the next , or
															// }.
															player.rank = readfloatToken (JSON1, JSON1.IndexOf ("rank") + 6);
													}
									if (JSON1.IndexOf ("hasMission") != -1) {
															// The substring starts 12 characters after
															// hasMission (10 letters, the quote and the colon),
															// and the one-argument readBoolToken reads from its
															// start.
															player.hasMision = readBoolToken (JSON1.Substring (JSON1.IndexOf ("hasMission") + 12));
													}
						} else {
								Debug.LogError("DRAVAVEX:Failed to connect at server");

				}


			// The returned guid becomes the default profile only when none is stored, so an
			// existing profile is never replaced here.
			if(getDefaultProfile() == "" && JSON1.IndexOf ("guid") > 0)
				{
					setDefaultProfile(player.guid);
				}

				stream.isDone = true;

		}

		public static void parseAppAchivement(string JSON1)
		{
			string rest = JSON1;
			int totAchivement = 0;
			// Counts achievements as a quote followed by id. The match is a prefix, so any key
			// beginning with id is counted too; each pass drops the text up to just past the match
			// so the next search finds the following one.
			while(JSON1.IndexOf(tokenX+"id") != -1)
			{

				totAchivement = totAchivement +1;
				JSON1 = JSON1.Substring(JSON1.IndexOf(tokenX+"id")+1);
			}


			appAchivement = new AppAchivement[totAchivement];


			for(int x =0; x < totAchivement;x++)
			{	
				appAchivement[x] = new AppAchivement();
				appAchivement[x].app = new App();


						// When an app object is present, the first name key is taken as the app's
						// name.
						if(rest.IndexOf(tokenX+"app"+tokenX) != -1)
						{appAchivement[x].app.name =  readToken(rest, rest.IndexOf(tokenX+"name")+8) ;}



				// Offset 17 is the opening quote, developerName (13), the quote, the colon and the
				// value's quote; imageSmallUrl has the same length, and the other offsets follow
				// the same count.
				appAchivement[x].app.developerName =  readToken(rest, rest.IndexOf(tokenX+"developerName")+17) ;
				appAchivement[x].app.imageSmallUrl =  readToken(rest, rest.IndexOf(tokenX+"imageSmallUrl")+17) ;
				appAchivement[x].app.imageUrl =  readToken(rest, rest.IndexOf(tokenX+"imageURL")+12) ;
				appAchivement[x].bedollars =  readfloatToken(rest, rest.IndexOf(tokenX+"bedollars")+12) ;
				appAchivement[x].id =  readToken(rest, rest.IndexOf(tokenX+"id")+6) ;
				appAchivement[x].isSecret =  readBoolToken(rest, rest.IndexOf(tokenX+"isSecret")+11) ;

						// Stepping past the app's name makes the next name search land on the
						// achievement's own name; without an app object the first name is used
						// directly.
						if(rest.IndexOf(tokenX+"app"+tokenX) != -1)
						{rest = rest.Substring(rest.IndexOf( "name")+1) ;}
						appAchivement[x].name =  readToken(rest, rest.IndexOf(tokenX+"name")+8) ;


				// Every read above takes the first match in rest, so moving past the current id is
				// what makes the next iteration read the following achievement.
				if(rest.IndexOf(tokenX+"id") != -1)
				{
					rest = rest.Substring(rest.IndexOf(tokenX+"id")+1) ;
				}
			}
			
			stream.isDone=true;
		}

		public static void parsePlayerAchivement(string JSON1)
		{
			string rest = JSON1;
			int totAchivement = 0;
			// Each quoted achievement key opens one entry, so this count fixes the array size.
			while(JSON1.IndexOf(tokenX +"achievement" + tokenX) != -1)
			{
				
				totAchivement = totAchivement +1;
				JSON1 = JSON1.Substring(JSON1.IndexOf(tokenX+"achievement"+tokenX)+1);
			}
			
			
			playerAchivement = new PlayerAchivement[totAchivement];
			
			
			for(int x =0; x < totAchivement;x++)
			{	
				// Advancing past the next achievement key first makes every lookup below find this
				// entry's fields rather than an earlier entry's.
				rest = rest.Substring(rest.IndexOf(tokenX+"achievement"+tokenX)+1);
				playerAchivement[x] = new PlayerAchivement();
				playerAchivement[x].bedollars =  readfloatToken(rest, rest.IndexOf(tokenX+"bedollars")+12) ;
				playerAchivement[x].id =  readToken(rest, rest.IndexOf(tokenX+"id")+6) ;
				playerAchivement[x].isSecret =  readBoolToken(rest, rest.IndexOf(tokenX+"isSecret")+11) ;
				playerAchivement[x].name =  readToken(rest, rest.IndexOf(tokenX+"name")+8) ;

				// precentage (offset 13 = 1 + 10 + 1 + 1) and unlockDate are read only when
				// present anywhere in rest; otherwise 0 and null remain.
				if(rest.IndexOf("precentage") != -1)
					{playerAchivement[x].precentage =  readfloatToken(rest, rest.IndexOf(tokenX+"precentage")+13) ;}

				playerAchivement[x].status =  readToken(rest, rest.IndexOf(tokenX+"status")+10) ;


				if(rest.IndexOf("unlockDate") != -1)
					{playerAchivement[x].unlockDate =  readToken(rest, rest.IndexOf(tokenX+"unlockDate")+14) ;}
				
			}
			
			
			stream.isDone=true;
		}
		

	/// <summary>
	/// Reads one good from text starting at its bedollars key. Each lookup takes the first match,
	/// so a later good's key is reached only when this good lacks it. Offsets count the key, its
	/// closing quote, the colon and, for text values, the opening quote: description is 11 + 3 = 14
	/// and bedollars is 9 + 2 = 11.
	/// </summary>
	public static VGood parseVGood(string JSON1)
		{
		
		VGood vgood = new VGood();

		vgood.bedollars= readfloatToken(JSON1, JSON1.IndexOf("bedollars")+11);
		vgood.description = readToken(JSON1, JSON1.IndexOf("description")+14);
		vgood.descriptionSmall = readToken(JSON1, JSON1.IndexOf("descriptionSmall")+19);
		vgood.enddate = readToken(JSON1, JSON1.IndexOf("enddate")+10);
		vgood.getRealURL = readToken(JSON1, JSON1.IndexOf("getRealURL")+13);
		vgood.id =  readToken(JSON1, JSON1.IndexOf("id")+5);
		vgood.imageSmallUrl =  readToken(JSON1, JSON1.IndexOf("imageSmallUrl")+16);
		vgood.imageUrl =  readToken(JSON1, JSON1.IndexOf("imageUrl")+11);
		vgood.name =  readToken(JSON1, JSON1.IndexOf("name")+7);
		vgood.showURL =  readToken(JSON1, JSON1.IndexOf("showURL")+10);
		vgood.startdate =  readToken(JSON1, JSON1.IndexOf("startdate")+12);
		

		return vgood;
	}

	public static void parsebyUser(string JSON1)
	{

		string rest = JSON1;
		int totvGood = 0;

		while (true) {
						// Each quoted bedollars key marks one good, so this count sizes vGoods.
						if (JSON1.IndexOf (tokenX + "bedollars" + tokenX) != -1) {
								totvGood = totvGood + 1;
								JSON1 = JSON1.Substring (JSON1.IndexOf (tokenX + "bedollars" + tokenX) + 1);
						} else {break;}
				} 

		vGoods = new VGood[totvGood];

		for (int x =0; x < totvGood; x++) {

				// Each good is parsed from a substring beginning at its quoted bedollars key, and
				// rest then moves one character past it so the next search finds the following
				// good. With three goods, the loop parses from the first, second and third keys in
				// turn.
				vGoods [x] = parseVGood (rest.Substring (rest.IndexOf (tokenX + "bedollars" + tokenX)));
				rest = rest.Substring (rest.IndexOf ("bedollars" + tokenX) + 1);
			}





		stream.isDone=true;

	
	}
	

		public static void parseJsonContest(string JSON1)
			{
			int count = 0;	string rest = JSON1;
			while(true)
			{
				if(JSON1.IndexOf(tokenX + "codeID") != -1)
				{
					JSON1 = JSON1.Substring(JSON1.IndexOf(tokenX + "codeID")+1);
					count = count +1;

				}



				else{break;}

			}
			contests = new Contest[count];



			for(int i = 0 ; i < count;i++)
			{
				contests[i] = new Contest();
				// Offset 10 is the quote, codeID (6), the quote, the colon and the value's quote.
				// After each read, rest moves past the key just used, so the isPublic, name and
				// codeID searches find this contest's keys and then the next contest's.
				contests[i].codeID = readToken(rest, rest.IndexOf(tokenX+"codeID")+10);
				rest = rest.Substring(rest.IndexOf(tokenX+"codeID")+1);
				contests[i].isPublic = readBoolToken (rest,rest.IndexOf(tokenX+"isPublic") + 11);
				rest = rest.Substring(rest.IndexOf(tokenX+"isPublic")+1);

				contests[i].name = readToken(rest,rest.IndexOf(tokenX+"name")+8);
				rest = rest.Substring(rest.IndexOf(tokenX+"name")+1);


			}
				stream.isDone = true;
		}
	
	
		public static void parseLeaderboard(string JSON1)
			{
		        int count = 0;
		        string rest = JSON1;
		        // Doubling the text means the last contest is still followed by a quoted contest
		        // key (the copy's first one), which gives the row-count loop below an end marker.
		        rest += rest;
		        while(true)
		        {
					if(JSON1.IndexOf(tokenX+"contest"+tokenX)!= -1)
					{
						count = count + 1;
						JSON1 = JSON1.Substring(JSON1.IndexOf(tokenX+"contest"+tokenX)+1);
					}
					else{break;}
		        }
				highscores = new Highscores[count];
				for(int x=0; x < count; x++)
				{
					rest = rest.Substring(rest.IndexOf(tokenX + "contest"+tokenX)+1);
					highscores[x] = new Highscores();
					// Offsets: codeID 10, isPublic 11 (a bare value with no opening quote), and
					// name 8, which is the quote, four letters, the quote, the colon and the
					// value's quote.
					highscores[x].codeID = readToken(rest, rest.IndexOf(tokenX + "codeID"+tokenX) + 10);
					highscores[x].isPublic = readBoolToken(rest, rest.IndexOf(tokenX + "isPublic"+tokenX) + 11);
					highscores[x].name = readToken(rest, rest.IndexOf(tokenX + "name"+tokenX) + 8);
					rest = rest.Substring(rest.IndexOf(tokenX + "name"+tokenX)+1);


					int entryCount = 0;
					string tCount = rest;
					// Counts this contest's rows as quoted id keys that appear before the next
					// quoted contest key.
					while(tCount.IndexOf(tokenX + "id"+tokenX) < tCount.IndexOf(tokenX + "contest"+tokenX))
					{
						entryCount++;
						tCount = tCount.Substring(tCount.IndexOf(tokenX + "id"+tokenX)+1);
					}


					string tEntry = rest;
					highscores[x].leaderboard = new Leaderboard[entryCount];
			
					for(int v = 0 ; v < entryCount ; v++)
						{	
									highscores[x].leaderboard[v] = new Leaderboard();
									highscores[x].leaderboard[v].user = new User();
									// pos + 6 and score + 8 land on the bare numbers, while id +
									// 6, nickname + 12 and usersmallimg + 16 also pass the value's
									// opening quote.
									highscores[x].leaderboard[v].position = readfloatToken(tEntry, tEntry.IndexOf(tokenX+"pos"+tokenX)+6);
									tEntry = tEntry.Substring(tEntry.IndexOf(tokenX+"pos"+tokenX)+1);
									highscores[x].leaderboard[v].score = readfloatToken(tEntry, tEntry.IndexOf(tokenX+"score"+tokenX)+8);
									highscores[x].leaderboard[v].user.id = readToken(tEntry, tEntry.IndexOf(tokenX+"id"+tokenX)+6);
									highscores[x].leaderboard[v].user.nickname = readToken(tEntry, tEntry.IndexOf(tokenX+"nickname"+tokenX)+12);
									highscores[x].leaderboard[v].user.avLink  = readToken(tEntry, tEntry.IndexOf(tokenX+"usersmallimg"+tokenX)+16);
									// Moves to the next pos key (the current one was passed
									// above), so the following row is read from its start.
									tEntry = tEntry.Substring(tEntry.IndexOf(tokenX+"pos"+tokenX));
						}

				}



				stream.isDone = true;
			}


		/// <summary>
		/// Returns a fixed 51-character slice starting seven characters after the first guid (guid
		/// plus a quote, a colon and a quote), or empty text when guid does not appear.
		/// </summary>
		public static string parseCustomGUID(string x)
			{
			int guidAt = x.IndexOf ("guid");
			string guid = "";
			if (guidAt != -1) {
					guid = x.Substring(guidAt+7,51);
			} 



				return guid;
			}

		/// <summary>
		/// Reads a leaderboard list character by character. A scratch entry, leaderTemp, is
		/// overwritten as keys are met and copied into the array whenever a row ends.
		/// </summary>
		public static void parseJSON(string JSON1){
			bool isOK = false;
			string key = "";
			int i ;
			int entry = 0;
			
			char[] chars = JSON1.ToCharArray();
			
			if (chars != null) {
				Leaderboard leaderTemp = new Leaderboard ();
				leaderTemp.user = new User();
				
				string rest = JSON1;
				int entryCount = 0;
				// The array is sized by the number of quoted id keys, one per row.
				while(rest.IndexOf(tokenX+"id"+tokenX) != -1)
				{
					entryCount++;
					rest = rest.Substring(rest.IndexOf(tokenX+"id"+tokenX)+1);
				}
				
				leaderboard = new Leaderboard[entryCount];

				for(int n = 0 ; n < entryCount ; n ++)
				{
					leaderboard[n] = new Leaderboard();
					leaderboard[n].user = new User();
				}
				
				// Scanning starts at the first { after the leaderboard key and ends at the first
				// ].
				i = JSON1.IndexOf ("leaderboard");
				if (i != -1) {
					while(true)
					{
						if(chars[i] == '{')
						{
							break;
						}
						
						i++;
					}
					while (!(chars[i] == ']')) {
						// Text between quotes is collected into key; a quoted value is also
						// collected, and that text is cleared below because it is not one of the
						// accepted keys.
						if (chars [i] == '"') {
							i++;
							while (chars [i] != '"') {
								key = key + chars [i];
								i++;
							}
						}
						else
						{
							i++;
						}
						if (chars [i] == ',') {
							
							// A comma directly after } ends a row, so the scratch values are
							// copied into the next slot and isOK records that a row closed this
							// way.
							if (chars [i - 1] == '}') {
								
								
								leaderboard[entry] = new Leaderboard();
								leaderboard[entry].user = new User();
								leaderboard[entry].score = leaderTemp.score;
								leaderboard[entry].position = leaderTemp.position;
								leaderboard[entry].user.id = leaderTemp.user.id;
								leaderboard[entry].user.avLink = leaderTemp.user.avLink;
								leaderboard[entry].user.nickname = leaderTemp.user.nickname;
								
								isOK = true;
								
								entry++;
							}
							
						}
						// Only the five keys accepted by tokenExists are read; any other collected
						// text is thrown away by clearing key.
						if(key.Length > 0)
						{
							
							if (tokenExists(key))
							{
								string value = "";
								while (chars [i] != ':') {
									i++;
								}
								i++;
								if (chars [i] == '"') {
									i++;
								}
								// pos and score are read as bare numbers up to } or , while the
								// other values are read up to their closing quote. pos goes
								// through int.Parse, so a decimal position throws.
								if ((key != "pos")&&(key != "score")){
									while (chars [i] != '"') {
										value = value + chars [i];
										i++;
									}
								}
								else
								{
									while (chars [i] != '}' &&  chars [i] != ','  )
									{
										value = value + chars [i];
										i++;
									}
								}
								switch (key) {
								case "id":
									leaderTemp.user.id = value;
									key = "";
									break;
								case "nickname":
									leaderTemp.user.nickname = value;
									key = "";
									break;
								case "usersmallimg":
									leaderTemp.user.avLink = value;
									key = "";
									break;
								case "pos":
									leaderTemp.position = int.Parse (value);
									key = "";
									break;
								case "score":
									
									{
										leaderTemp.score = float.Parse (value);
										
										key = "";
										break;
									}
								}
							} else {key = "";}
						}
					}
					
					// The final row has no comma after it, so it is copied here. For
					// [{...},{...}], the first row is committed at the comma and the second here.
					leaderboard[entry] = new Leaderboard();
					leaderboard[entry].user = new User();
					leaderboard[entry].score = leaderTemp.score;
					leaderboard[entry].position = leaderTemp.position;
					leaderboard[entry].user.id = leaderTemp.user.id;
					leaderboard[entry].user.avLink = leaderTemp.user.avLink;
					leaderboard[entry].user.nickname = leaderTemp.user.nickname;
				} else {stream.error = "Wrong Formated JSON:" + JSON1;}
			}
			
			// isOK is set only by the in-loop commit, so a list in which no } is followed by a
			// comma, such as a single row, also records this error.
			if (!isOK) {
				stream.error = "Server Faile to Provide Data:" + JSON1;
			}
			
			
			
			stream.isDone = true;
		}

		public static void parseJSONLoginComplex(string JSON1){
			if (JSON1.IndexOf("user") != -1) {

						// Cutting to user and then past the first name means the name field comes
						// from the next name after that.
						JSON1 = JSON1.Substring(JSON1.IndexOf("user"));
						JSON1 = JSON1.Substring(JSON1.IndexOf("name")+1);
		                if (JSON1.IndexOf("name") != -1) {logedUser.name = readToken (JSON1, JSON1.IndexOf ("name") + 7);}
						if (JSON1.IndexOf("nickname") != -1) {logedUser.nickname = readToken (JSON1, JSON1.IndexOf ("nickname") + 11);}
						if (JSON1.IndexOf("country") != -1) {logedUser.country = readToken (JSON1, JSON1.IndexOf ("country") + 10);}
						if (JSON1.IndexOf("userimg") != -1) {logedUser.userimg = readToken (JSON1, JSON1.IndexOf ("userimg") + 10);}
						if (JSON1.IndexOf("usersmallimg") != -1) {logedUser.usersmallimg = readToken (JSON1, JSON1.IndexOf ("usersmallimg") + 15);}
						if (JSON1.IndexOf("lastupdate") != -1) {logedUser.lastUpdate = readToken (JSON1, JSON1.IndexOf ("lastupdate") + 13);}
						if (JSON1.IndexOf("level") != -1) {logedUser.level = int.Parse ("" + readfloatToken (JSON1, JSON1.IndexOf ("level") + 7));}
						if (JSON1.IndexOf("bedollars") != -1) {logedUser.bedollars = readfloatToken (JSON1, JSON1.IndexOf ("bedollars") + 11);}
						if (JSON1.IndexOf("bescore") != -1) {logedUser.bescore = readfloatToken (JSON1, JSON1.IndexOf ("bescore") + 9);}
						Debug.Log(1);
						// isDone is set only when messages appears after the cut; otherwise it
						// keeps the false set by loginPlayer.
						if (JSON1.IndexOf ("messages") != -1) {stream.isDone = true;}
		} else {
				stream.error = "Failed To Parse JSON";
				stream.isDone = true;}

			}

		public static void jsonGetUser(string JSON1){

						// The number of nickname occurrences sizes the array.
						int userCount = getUserCount (JSON1);

						usersUIID = new user[userCount];

						for (int i = 0; i < userCount; i++) {

							// Each record is handled by cutting to the next user, stepping past
							// its first name, reading the fields, and finally cutting to
							// isverified so that the next cut to user lands on the following
							// record.
							JSON1 =JSON1.Substring(JSON1.IndexOf("user"));
							JSON1 =JSON1.Substring(JSON1.IndexOf("name")+1);
							usersUIID[i] = new user();
							usersUIID[i].name = readToken (JSON1, JSON1.IndexOf ("name") + 7);
							usersUIID[i].nickname = readToken (JSON1, JSON1.IndexOf ("nickname") + 11);
							usersUIID[i].country = readToken (JSON1, JSON1.IndexOf ("country") + 10);
							usersUIID[i].userimg = readToken (JSON1, JSON1.IndexOf ("userimg") + 10);
							usersUIID[i].usersmallimg = readToken (JSON1, JSON1.IndexOf ("usersmallimg") + 15);
							usersUIID[i].lastUpdate = readToken (JSON1, JSON1.IndexOf ("lastupdate") + 13);
							// Offset 8 is gender (6) plus the quote and the colon; each number is
							// read as a float and converted back through its text.
							usersUIID[i].gender = int.Parse(readfloatToken (JSON1, JSON1.IndexOf ("gender") + 8)+"");
							usersUIID[i].level = int.Parse("" + readfloatToken (JSON1, JSON1.IndexOf ("level") + 7));
							usersUIID[i].bedollars = readfloatToken (JSON1, JSON1.IndexOf ("bedollars") + 11);
							usersUIID[i].bescore = readfloatToken (JSON1, JSON1.IndexOf ("bescore") + 9);
							usersUIID[i].messages =  int.Parse("" + readfloatToken (JSON1, JSON1.IndexOf ("messages") + 10));
							usersUIID[i].unreadMessages =  int.Parse("" + readfloatToken (JSON1, JSON1.IndexOf ("unreadMessages") + 16));
							usersUIID[i].pendingFriendRequest =  int.Parse("" + readfloatToken (JSON1, JSON1.IndexOf ("pendingFriendRequest") + 22));
							usersUIID[i].isVerified = readBoolToken(JSON1, JSON1.IndexOf( "isverified") + 12);
							JSON1 = JSON1.Substring(JSON1.IndexOf("isverified"));
						}
							

						stream.isDone = true;
				
				
				

			}

		public static void jsonGetUserX(string JSON1){


			// A quoted level key is taken as evidence that a user came back; otherwise the raw
			// reply is logged as an error and stream.error stays unchanged.
			if (JSON1.IndexOf(tokenX + "level" + tokenX) != -1) {
								JSON1 = JSON1.Substring (JSON1.IndexOf ("name") + 1);

								if (JSON1.IndexOf(tokenX + "name" + tokenX) != -1) {userMail.name = readToken (JSON1, JSON1.IndexOf (tokenX + "name" + tokenX) + 8);}
								if (JSON1.IndexOf(tokenX + "nickname" + tokenX) != -1) {userMail.nickname = readToken (JSON1, JSON1.IndexOf (tokenX + "nickname" + tokenX) + 12);}
								if (JSON1.IndexOf(tokenX + "country" + tokenX) != -1) {userMail.country = readToken (JSON1, JSON1.IndexOf (tokenX + "country" + tokenX) + 11);}
								if (JSON1.IndexOf(tokenX + "userimg" + tokenX) != -1) {userMail.userimg = readToken (JSON1, JSON1.IndexOf (tokenX + "userimg" + tokenX) + 11);}
								if (JSON1.IndexOf(tokenX + "usersmallimg" + tokenX) != -1) {userMail.usersmallimg = readToken (JSON1, JSON1.IndexOf (tokenX + "usersmallimg" + tokenX) + 16);}
								if (JSON1.IndexOf(tokenX + "lastupdate" + tokenX) != -1) {userMail.lastUpdate = readToken (JSON1, JSON1.IndexOf (tokenX + "lastupdate" + tokenX) + 14);}
								// This overload adds the offset after the -1 check: 9 is the
								// quote, gender (6), the quote and the colon.
								if (JSON1.IndexOf(tokenX + "gender" + tokenX) != -1) {userMail.gender = int.Parse("" + readfloatToken (JSON1, JSON1.IndexOf (tokenX + "gender" + tokenX),9));}
								if (JSON1.IndexOf(tokenX + "level" + tokenX) != -1) {userMail.level = int.Parse("" + readfloatToken (JSON1, JSON1.IndexOf (tokenX + "level" + tokenX),8));}
								if (JSON1.IndexOf(tokenX + "bedollars" + tokenX) != -1) {userMail.bedollars = readfloatToken (JSON1, JSON1.IndexOf (tokenX + "bedollars" + tokenX) + 12);}
								if (JSON1.IndexOf(tokenX + "bescore" + tokenX) != -1) {userMail.bescore = readfloatToken (JSON1, JSON1.IndexOf (tokenX + "bescore" + tokenX) + 10);}
								if (JSON1.IndexOf(tokenX + "messages" + tokenX) != -1) {userMail.messages =  int.Parse(""+readfloatToken (JSON1, JSON1.IndexOf (tokenX + "messages" + tokenX),11));}
								if (JSON1.IndexOf(tokenX + "unreadMessages" + tokenX) != -1) {userMail.unreadMessages =  int.Parse(""+readfloatToken (JSON1, JSON1.IndexOf (tokenX + "unreadMessages" + tokenX),17));}
								if (JSON1.IndexOf(tokenX + "pendingFriendRequest" + tokenX) != -1) {userMail.pendingFriendRequest =  int.Parse(""+readfloatToken (JSON1, JSON1.IndexOf (tokenX + "pendingFriendRequest" + tokenX),23));}
								if (JSON1.IndexOf(tokenX + "isverified" + tokenX) != -1) {userMail.isVerified = readBoolToken(JSON1, JSON1.IndexOf( tokenX + "isverified")+13);}
						}
						else
						{
					Debug.LogError(JSON1);
						}
				stream.isDone = true;
			}
			
		public static void setAppKey(string APPKEY)
			{
				appKey = APPKEY;
			}
			
		/// <summary>
		/// Counts occurrences of nickname anywhere in the text, quoted or not; an empty string
		/// gives 0.
		/// </summary>
		public static int getUserCount(string JSON1)
			{
					int userCount = 0;
					
							while(true)
							{						
							if(JSON1.IndexOf("nickname") == -1)
							{break;}
						
									userCount++;
									JSON1 = JSON1.Substring(JSON1.IndexOf("nickname")+1);
					}
				return userCount;
				}

		public static void processOutput(string data){} 



		/// <summary>
		/// Marks the shared status finished with no error, the opposite of closeConection for
		/// isDone.
		/// </summary>
		public static void Clear()

		{
			stream.error = "";
			stream.isDone = true;
		}
			
		/// <summary>
		/// Whitelist for parseJSON; each key listed here has a matching case in that method's
		/// switch, which clears key.
		/// </summary>
		public static bool tokenExists(string token)
			{
				switch (token) {
					
					case "id":
						return true;
					case "nickname":
						return true;
					case "usersmallimg":
						return true;
					case "pos":
						return true;
					case "score":
						return true;
					default:
						return false;
						
					}
			}

		/// <summary>
		/// Walks the text tracking whether it is inside quotes, with temp holding the quoted text;
		/// at each closing quote the text is compared with token. It returns that quote's index, or
		/// -1 when no quoted string equals token. In {"id":3} the match closes at index 4, so + 2
		/// gives index 6, the 3.
		/// </summary>
		public static int findToken(string listX, string token)
			{
					string temp ="";
					bool findMe =false;

					for (int i = 0; i < listX.Length; i++) {
								if (listX [i] == '"') 
			{	
					if (findMe == true) {
									findMe = false;
											if (temp == token) {
													return i;
											} else {
												temp = "";
											}
								} else {
										findMe = true;					
										i++;
								}
				}
				
							if (findMe == true)
							{
										temp = temp + listX[i];
							}
				}
				
				return -1;
					
				}
			

		public static void closeConection()
			{
				stream.isDone = false;
				stream.error = "";
		}


		/// <summary>
		/// Returns a compact copy that holds only rows with a nickname, each copied into new
		/// objects in the same order. Five rows with two null nicknames give three rows, and the
		/// array passed in is left as it was.
		/// </summary>
		public static Leaderboard[] resizeArray(Leaderboard[] x)
			{

				Leaderboard[] kept = new Leaderboard[x.Length];

				int count = 0;
				for (int r = 0; r < x.Length; r++) {
						
						if(x[r].user.nickname != null)
						{
							kept[count] = new Leaderboard ();
							kept[count].user = new User ();
							kept[count].score = x[r].score;
							kept[count].position = x[r].position;
							kept[count].user.id = x[r].user.id;
							kept[count].user.avLink = x[r].user.avLink;
							kept[count].user.nickname = x[r].user.nickname;
							count++;
						}
					}
				
				x = new Leaderboard[count];
				
				for(int i =0; i < count; i++)
				{
					x[i] = kept[i];
				}
				
				return x;
			}
		
		
		/// <summary>
		/// Collects characters from startPos up to the next double quote; it returns empty text
		/// when startPos is -1 or no closing quote follows. Starting at the A of "name":"Ann" it
		/// returns Ann.
		/// </summary>
		public static string readToken(string token, int startPos)
			{
					if (startPos != -1) {
							string value = "";
							for(int i = startPos; i < token.Length;i++)
							{
									if(token[i] == '"')
									{
											return value;
									}
							value = value + token[i];

					}
							return "";
					}

					else return "";

			}
			
			
		/// <summary>
		/// Collects characters up to the next } or , and parses them as a float, so a quoted number
		/// makes float.Parse throw. It returns 0 when there is no terminator or startPos is -1.
		/// </summary>
		public static float readfloatToken(string token, int startPos)
			{
					if (startPos != -1) {
							string value = "";
							for(int i = startPos; i < token.Length;i++)
								{
                                    if(token[i] == '}' ||  token[i] == ',' )
										{
											return float.Parse(value);
										}
										value = value + token[i];
									
								}
							return 0;
						}	

					else return 0;
			}

		/// <summary>
		/// The -1 test comes before the offset is added, so callers can pass IndexOf's result
		/// directly with the key length as offSet.
		/// </summary>
		public static float readfloatToken(string token, int startPos, int offSet)
			{
					if (startPos != -1) {
										startPos += offSet;
										string value = "";
											for(int i = startPos; i < token.Length;i++)
												{
                                                    if(token[i] == '}' ||  token[i] == ',' )
														{
																		return float.Parse(value);
														}
															value = value + token[i];

											}

										return 0;
								}

					else return 0;
		}
		
		/// <summary>
		/// Reads from the start of the given text.
		/// </summary>
		public static bool readBoolToken(string token)
			{
				return readBoolToken(token,0);
			}
			
		/// <summary>
		/// Returns true only when the text up to the next , or } is exactly true; a quote, a
		/// leading space or a missing terminator gives false.
		/// </summary>
		public static bool readBoolToken(string token, int startPos)
			{
			
					if (startPos != -1) {
											string value = "";
											for(int i = startPos; i < token.Length;i++)
												{
													if(token[i]== ',' || token[i] == '}')
							{
								
									if (value == "true")
									{
											return true;
									}
									
									else return false;
							}
						value = value + token[i];
						
					}
											return false;
							}


					else return false;
				}
		
		/// <summary>
		/// Stored player GUID under the DEVICE preference, or empty text when none is saved;
		/// requests send it as is.
		/// </summary>
		public static string getDefaultProfile()
			{
				if(PlayerPrefs.HasKey("DEVICE")) return PlayerPrefs.GetString("DEVICE");
				else return "";
		}
			
		public static void  setDefaultProfile(string GUID)
			{
				PlayerPrefs.SetString("DEVICE", GUID);
		}
		
		public static void deleteDefaultProfile()
			{
				// After this, the next loginPlayer() sends no guid, and parseJSONLogin stores the
				// guid returned.
				PlayerPrefs.DeleteKey("DEVICE");
		}

		/// <summary>
		/// getGlobalKey returns the PlayerPrefs empty-string default when this was never called.
		/// </summary>
		public static void setGlobalKey(string id)
			{
				PlayerPrefs.SetString("DRAROLIX_LOGEDuserMail", id );
		}
		
		
		public static string getGlobalKey()
		{	
				return  PlayerPrefs.GetString("DRAROLIX_LOGEDuserMail");
		}

		/// <summary>
		/// Hashes the UTF-8 bytes with MD5 and writes each of the 16 bytes as two lowercase hex
		/// digits, for 32 characters; PadLeft(2) turns a byte 0x0a into 0a rather than a.
		/// </summary>
		public static string Md5Sum(string strToEncrypt)
			{
			 UTF8Encoding ue = new UTF8Encoding();
				byte[] bytes = ue.GetBytes(strToEncrypt);
			 
				MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
				byte[] hashBytes = md5.ComputeHash(bytes);
			 
				// Convert the hash bytes to a string (base 16)
				string hashString = "";
			 
				for (int i = 0; i < hashBytes.Length; i++)
				{
				hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
				}
			 
				return hashString.PadLeft(32, '0');
			}
				
		public static string getUID()
		{	
				string uid = "";
				// On iOS, and on every platform other than Android, the id is generated once from
				// random numbers and then read back from preferences on every call.
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					if(PlayerPrefs.HasKey("Unity-DravaVex-UIDD") == false)
							{
									PlayerPrefs.SetString("Unity-DravaVex-UIDD",Md5Sum(UnityEngine.Random.Range(0,36000) + "com.Drarolix.Drarolix-iOS-Sdk" + UnityEngine.Random.Range(0,36000)));
							}
						return PlayerPrefs.GetString("Unity-DravaVex-UIDD");
				} else if (Application.platform == RuntimePlatform.Android) {
					
						// An existing file is read from its first line, keeping only the text
						// after the first opening parenthesis.
						if( System.IO.File.Exists( "/sdcard/.drarolix/drarolixdeviceid.be" ) )
						{
							StreamReader reader = new StreamReader(@"/sdcard/.drarolix/drarolixdeviceid.be");
							
							uid = reader.ReadLine();
							
							uid = uid.Substring(uid.IndexOf("(")+1);
							
							reader.Close();
						}
						else
						{
							// A new id is the MD5 of a random number and the time since startup,
							// followed by a colon and a time-based number; WriteAll saves it for
							// later runs.
							uid = Md5Sum(UnityEngine.Random.Range(10,100000) + ":" + Time.time);
							uid = uid + ":" + (((Time.time) + UnityEngine.Random.Range(10000,36000)) + "" + 69) ;
						
							System.IO.Directory.CreateDirectory( @"/sdcard/.drarolix/" );

							Byte[] bits = System.Text.Encoding.ASCII.GetBytes(uid);
							WriteAll(bits);
				
						}
					// The android suffix is added on every return, including the first, and is not
					// written to the file.
					uid = uid + "android";
					return uid;
		
				} else {
						if(PlayerPrefs.HasKey("Unity-DravaVex-UIDD") == false)
						{
								PlayerPrefs.SetString("Unity-DravaVex-UIDD",Md5Sum(UnityEngine.Random.Range(0,36000) + "com.Drarolix.Drarolix-iOS-Sdk" + UnityEngine.Random.Range(0,36000)));
						}
					return PlayerPrefs.GetString("Unity-DravaVex-UIDD");
				}

		}



		/// <summary>
		/// Writes seven fixed leading bytes, then the id bytes at indexes 7 to n + 6, then a final
		/// byte 10 that ends the line for ReadLine in getUID. A 40-byte id gives a 48-byte file,
		/// and any existing file is overwritten.
		/// </summary>
		public static void WriteAll(byte[] bits)
		{
				var filebits = new byte[bits.Length + 8];
				filebits[0]=0xAC;
				filebits[1]=0xED;
				filebits[2]=0x00;
				filebits[3]=0x05;
				filebits[4]=0x74;
				filebits[5]=0x00;
				filebits[6]=0x28;

				for( int x = 7; x < bits.Length+7; x++ )
				{
						filebits[x] = bits[x-7];
				}

				filebits[filebits.Length-1] =  10;
				System.IO.File.WriteAllBytes( @"/sdcard/.drarolix/drarolixdeviceid.be", filebits );
		}

		public static byte[] ReadAll(string Path)
		{
				return System.IO.File.ReadAllBytes(Path);
		}
			





		/// <summary>
		/// Creates the storage folder and an empty file in it, closing the returned stream so the
		/// file is not held open; getUID uses a different file in the same folder.
		/// </summary>
		public static void createDirectory()
		{
				System.IO.Directory.CreateDirectory( @"/sdcard/.drarolix/" );
				System.IO.File.Create( @"/sdcard/.drarolix/drarolix.be" ).Close();
		}

		//Marketplace
		public static void openMarket()
		{
				// Uses loginGUID, which only the credential login sets, so before that login the
				// guid parameter is empty.
				Application.OpenURL("https://www.gamerewards.example/m/marketplace.html?guid="+loginGUID+"&apikey="+appKey+"&&os_source=android&force_view=mobile");
		}

		/// <summary>
		/// Looks for a quoted kind key and reads its string value 8 characters on (the quote, kind,
		/// the quote, the colon and the quote). Only the value error changes state, by storing the
		/// whole reply in stream.error, and isDone is left as it is.
		/// </summary>
		public static void readOutput(string x)
		{
				int kindAt =x.IndexOf(tokenX +"kind"+tokenX);


				if(kindAt !=-1)
				{
						string kind =readToken(x,kindAt+8);


						if(kind == "error")
						{
									stream.error = "Error Ocurrend:" + x;
						}


				}
		}

}
