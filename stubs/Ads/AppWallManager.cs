// Stand-in for the app-wall ad service (AppWallManager): shows nothing and never pays; only a test raises OnReward.
public class AppWallManager
{
    public delegate void OnRewardEventHandler(int point);

    // Called with the points earned from the wall; the game sets it, nothing here ever calls it.
    public static OnRewardEventHandler OnReward;

    public static AppWallManager instance = new AppWallManager();

    // Would open the offer wall; shows nothing and pays nothing.
    public void ShowAppWall()
    {
    }
}
