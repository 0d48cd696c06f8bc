/*
 * Drives the menu scene: it swaps the main, squad and help panels and lets each side cycle through
 * squad textures. It then passes the chosen texture names and the versus flag to SoccerGame's
 * static fields before loading the Game scene. On the first Start in a process it initialises
 * CBBinding and caches its more-apps view, and every later Start shows an interstitial.
 */
using UnityEngine;
using Chartboost;

public class MainMenu : MonoBehaviour
{
    [SerializeField]
    private Texture[] squadTextures;
    [SerializeField]
    private GameObject mainMenu;
    [SerializeField]
    private GameObject squadMenu;
    [SerializeField]
    private GameObject helpMenu;
    [SerializeField]
    private GameObject helpMenuS1;
    [SerializeField]
    private GameObject helpMenuS2;
    [SerializeField]
    private GameObject helpMenuS3;
    [SerializeField]
    private UITexture localSquadTexture;
    [SerializeField]
    private UITexture visitorSquadTexture;

    private int localSquadIndex;
    private int visitorSquadIndex;

    /// <summary>
    /// Static, so it keeps its value across scene loads; coming back to this menu takes the
    /// interstitial branch in Start.
    /// </summary>
    private static bool isChartboostStarted = false;

    public void ShowHelp()
    {
        Application.LoadLevel("Tutorial");
    }

    /// <summary>
    /// Help pages step from S1 to S2 to S3, each hiding the previous panel.
    /// </summary>
    public void ShowHelpS2()
    {
        helpMenuS1.SetActive(false);
        helpMenuS2.SetActive(true);
    }

    public void ShowHelpS3()
    {
        helpMenuS2.SetActive(false);
        helpMenuS3.SetActive(true);
    }

    public void ShowMainMenu()
    {
        helpMenu.SetActive(false);
        squadMenu.SetActive(false);
        mainMenu.SetActive(true);
    }

    public void ShowSingleSquadMenu()
    {
        helpMenu.SetActive(false);
        mainMenu.SetActive(false);
        squadMenu.SetActive(true);
        SoccerGame.versus = false;
    }

    public void ShowVersusSquadMenu()
    {
        helpMenu.SetActive(false);
        mainMenu.SetActive(false);
        squadMenu.SetActive(true);
        SoccerGame.versus = true;
    }

    public void NextLocalSquad()
    {
        // Wraps forward: with 4 textures, index 3 becomes (3+1)%4 = 0. squadTextures must be
        // non-empty, or the modulo throws.
        localSquadIndex = (localSquadIndex + 1) % squadTextures.Length;
        localSquadTexture.mainTexture = squadTextures[localSquadIndex];
    }

    public void PreviousLocalSquad()
    {
        // Wraps backward: index 0 becomes -1 and is then set to Length-1.
        localSquadIndex -= 1;
        if (localSquadIndex < 0)
            localSquadIndex = squadTextures.Length - 1;

        localSquadTexture.mainTexture = squadTextures[localSquadIndex];
    }

    public void NextVisitorSquad()
    {
        visitorSquadIndex = (visitorSquadIndex + 1) % squadTextures.Length;
        visitorSquadTexture.mainTexture = squadTextures[visitorSquadIndex];
    }

    public void PreviousVisitorSquad()
    {
        visitorSquadIndex -= 1;
        if (visitorSquadIndex < 0)
            visitorSquadIndex = squadTextures.Length - 1;

        visitorSquadTexture.mainTexture = squadTextures[visitorSquadIndex];
    }

    public void Match()
    {
        // Sends the names of the textures on screen, not the indices. If the user never cycles,
        // the scene's initial textures are the choice.
        SoccerGame.squadLocal = localSquadTexture.mainTexture.name;
        SoccerGame.squadVisitor = visitorSquadTexture.mainTexture.name;

        Application.LoadLevel("Game");
    }

    public void Rate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.hexsoccer");
    }

    public void ShowMoreGames()
    {
        CBBinding.showMoreApps();
        Debug.Log("Show Adsssss");
    } 


    // Use this for initialization
    void Start() 
    {
        if (!isChartboostStarted)
        {
            CBBinding.init();
            CBBinding.cacheMoreApps();

            isChartboostStarted = true;
        } 
        else
        {
            CBBinding.showInterstitial("default");
        }
    }

    // Update is called once per frame
    void Update()
    {

    } 
}
