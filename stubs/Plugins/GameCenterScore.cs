// Stand-in for the Game Center plug-in's score type (GameCenterScore), not the plug-in itself: a type only.
public class GameCenterScore { }
