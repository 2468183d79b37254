/*
 * Two splash-scene behaviours play an intro video with its audio, copy saved settings from
 * PlayerPrefs into GUISettingss statics, and switch to the "Game" scene once playback has ended
 * and their static allchecks flag has been set by the start-up coroutine. SplashScreen only waits
 * one second and sets GUIAbout.unlocked from its lite field. PlayIntroSound also checks the stored
 * Email and KeyCode against three key kinds made by GUIAbout.generatePassword, posting a matching
 * key to a server, then fetches published version numbers and may download an update archive.
 * Start must run first, because it clears allchecks before the coroutine begins, and Update and
 * OnGUI read the state that the coroutine writes.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SplashScreen : MonoBehaviour
{
    /// <summary>
    /// The movie is started once at the beginning and drawn every frame by OnGUI as the content of
    /// a centred 600 by 400 box.
    /// </summary>
    public MovieTexture MyVideoTexture;
    /// <summary>
    /// Copied into GUISettingss.lite, and its inverse becomes GUIAbout.unlocked after the start-up
    /// wait.
    /// </summary>
    public bool lite;

    /// <summary>
    /// Set true only at the end of InitializeGame, and Update waits for it, so the scene is not
    /// left before the settings and the unlock flag are in place; being static, it is shared by
    /// every SplashScreen instance.
    /// </summary>
    [System.NonSerialized]
    public static bool allchecks;

    public virtual void Start()
    {
        // Reset here because a static keeps its value across scene loads; without this, a later
        // visit could leave the scene as soon as playback ends.
        allchecks = false;
        GUIAbout.macappstore = true;
        // The coroutine runs alongside Update, which polls allchecks every frame.
        this.StartCoroutine(this.InitializeGame());
    }

    public virtual IEnumerator InitializeGame()
    {
        // Avoids restarting a movie that is already playing; the audio source is started together
        // with it, and Update waits for both to stop.
        if (!MyVideoTexture.isPlaying)
        {
            MyVideoTexture.Play();
            this.audio.Play();
        }
        // Each PlayerPrefs read has a default that applies when the key was never saved; the
        // integer keys hold booleans as 1 or 0, so any other stored number reads as false.
        GUISettingss.volumeFX = PlayerPrefs.GetFloat("VolumeFX", 1f);
        GUISettingss.volumeBG = PlayerPrefs.GetFloat("VolumeBG", 0.5f);
        GUISettingss.selectionLevel = PlayerPrefs.GetInt("Level", 0);
        GUISettingss.showInstructions = PlayerPrefs.GetInt("ShowInstructions", 1) == 1;
        GUISettingss.relaxMode = PlayerPrefs.GetInt("RelaxMode", 0) == 1;
        GUISettingss.mouseControl = PlayerPrefs.GetInt("MouseControl", 0) == 1;
        GUISettingss.showtheCursor = PlayerPrefs.GetInt("ShowCursor", 1) == 1;
        GUISettingss.lite = lite;
        // Because of this wait, the scene cannot switch earlier than one second after start, even
        // if playback ends sooner.
        yield return new WaitForSeconds((float)1);
        GUIAbout.unlocked = !lite;
        allchecks = true;
    }

    public virtual void Update()
    {
        // All three conditions must hold: the video has stopped, the audio has stopped, and the
        // start-up coroutine has finished.
        if (!MyVideoTexture.isPlaying && !this.audio.isPlaying && allchecks)
        {
            UnityEngine.Application.LoadLevel("Game");
        }
    }

    public virtual void OnGUI()
    {
        // Scales the GUI uniformly so that a virtual width of GUISettingss.widthLimit fills the
        // screen width; the zero-degree rotation leaves the orientation unchanged.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0f, 1f, 0f)), new Vector3(1f * Screen.width / GUISettingss.widthLimit, 1f * Screen.width / GUISettingss.widthLimit, 1));
        int _sw = GUISettingss.widthLimit;
        // Virtual height that keeps the screen's aspect ratio; for example, with a widthLimit of
        // 1000 on a 2000 by 1000 screen, the scale is 2, _sh is 500, and the box's corner is at
        // (200, 50) in virtual units.
        int _sh = GUISettingss.widthLimit * Screen.height / Screen.width;
        GUI.Box(new Rect(_sw / 2 - 300, _sh / 2 - 200, 600, 400), MyVideoTexture);
    }
}

[System.Serializable]
public class PlayIntroSound : MonoBehaviour
{
    public GUIStyle CustomText;
    /// <summary>
    /// Text shown under the video by OnGUI; each validation outcome overwrites it, so the last
    /// check that matches decides what the player reads.
    /// </summary>
    string messageString = string.Empty;
    /// <summary>
    /// Holds the server reply and, after parsing, the field that is compared with
    /// GUIAbout.getMacAddress(), "Error", "Unassigned" and the empty string.
    /// </summary>
    string theresult;
    /// <summary>
    /// Kept as object and compared with object.Equals, which for two strings compares their
    /// characters.
    /// </summary>
    [System.NonSerialized]
    public static object thecode;
    public MovieTexture MyVideoTexture;
    /// <summary>
    /// The published copies start equal to the built-in values, so a failed version download leaves
    /// nothing to update.
    /// </summary>
    [System.NonSerialized]
    public static object publishedversion;
    [System.NonSerialized]
    public static object previousversion;
    [System.NonSerialized]
    public static object mayorversion;
    [System.NonSerialized]
    public static object publmayorversion;
    [System.NonSerialized]
    public static bool allchecks;
    /// <summary>
    /// True while an update archive is downloading; it shows the progress bar and stops Update from
    /// forcing the scene change after 15 seconds.
    /// </summary>
    bool updating;
    /// <summary>
    /// Download progress from 0 to 1, copied from the request every tenth of a second.
    /// </summary>
    float upgprogress;
    [System.NonSerialized]
    public static string theemail = string.Empty;
    [System.NonSerialized]
    public static string gameversion = "2.1.0.0";
    public GameObject loading;
    public GUISkin skinrest;

    public virtual void Start()
    {
        updating = false;
        allchecks = false;
        this.StartCoroutine(this.InitializeGame());
    }

    public virtual IEnumerator InitializeGame()
    {
        if (!MyVideoTexture.isPlaying)
        {
            MyVideoTexture.Play();
            this.audio.Play();
        }
        gameversion = "2.1.0.0";
        publishedversion = gameversion;
        mayorversion = "5";
        publmayorversion = mayorversion;
        // Coin, email and code state is cleared before PlayerPrefs is read, so a missing Email or
        // KeyCode key leaves empty strings rather than values from an earlier run.
        GUIAbout.coincharged = false;
        theemail = string.Empty;
        thecode = string.Empty;
        GUISettingss.volumeFX = PlayerPrefs.GetFloat("VolumeFX", 1f);
        GUISettingss.volumeBG = PlayerPrefs.GetFloat("VolumeBG", 0.5f);
        GUISettingss.selectionLevel = PlayerPrefs.GetInt("Level", 0);
        GUISettingss.showInstructions = PlayerPrefs.GetInt("ShowInstructions", 1) == 1;
        GUISettingss.relaxMode = PlayerPrefs.GetInt("RelaxMode", 0) == 1;
        GUISettingss.mouseControl = PlayerPrefs.GetInt("MouseControl", 0) == 1;
        GUISettingss.showtheCursor = PlayerPrefs.GetInt("ShowCursor", 1) == 1;
        theemail = UnityEngine.PlayerPrefs.GetString("Email", string.Empty);
        thecode = UnityEngine.PlayerPrefs.GetString("KeyCode", string.Empty);
        yield return new WaitForSeconds((float)1);
        // An email of six characters or fewer, including the empty default, skips every key check
        // and leaves the game locked.
        if (theemail.Length > 6)
        {
            string SubscriptionKey;
            // The subscription key is tried first; only when the stored code equals it is the
            // server asked about it.
            SubscriptionKey = GUIAbout.generatePassword(theemail, "Subscription");
            if (object.Equals(SubscriptionKey, thecode))
            {
                UnityEngine.WWWForm SubscriptionForm = new UnityEngine.WWWForm();
                SubscriptionForm.AddField("id", "null");
                SubscriptionForm.AddField("Key", (string)thecode);
                // Posts the form to GUIAbout.thesaddress; the yield below resumes the coroutine
                // once the request completes.
                WWW SubscriptionReply = new WWW(GUIAbout.thesaddress, SubscriptionForm);
                string[] ReplyParts;
                string ExpirationText = null;
                string StatusText = null;
                yield return SubscriptionReply;
                if (string.IsNullOrEmpty(SubscriptionReply.error))
                {
                    theresult = SubscriptionReply.text;
                    if (theresult != null && theresult != string.Empty)
                    {
                        // Removing "<br" turns each "<br>" into ">", and splitting on '>' gives
                        // the fields; a reply "A<br>B<br>C<br>D" becomes "A>B>C>D", so fields 1, 2
                        // and 3 are B, C and D, taken as the result, the expiry text and the
                        // status.
                        theresult = theresult.Replace("<br", string.Empty);
                        ReplyParts = theresult.Split(">"[0]);
                        theresult = ReplyParts[1];
                        ExpirationText = ReplyParts[2];
                        StatusText = ReplyParts[3];
                    }
                }
                else
                {
                    theresult = "Error";
                }
                // If no result was set, the same form is posted again after a two-second wait and
                // parsed the same way.
                if (theresult == null)
                {
                    SubscriptionReply = new WWW(GUIAbout.thesaddress, SubscriptionForm);
                    yield return new WaitForSeconds((float)2);
                    yield return SubscriptionReply;
                    if (string.IsNullOrEmpty(SubscriptionReply.error))
                    {
                        theresult = SubscriptionReply.text;
                        if (theresult != null && theresult != string.Empty)
                        {
                            theresult = theresult.Replace("<br", string.Empty);
                            ReplyParts = theresult.Split(">"[0]);
                            theresult = ReplyParts[1];
                            ExpirationText = ReplyParts[2];
                            StatusText = ReplyParts[3];
                        }
                    }
                    else
                    {
                        theresult = "Error";
                    }
                }
                // The outcome checks are separate ifs rather than an else chain, so each one
                // independently sets the message or the unlock state.
                if (theresult == string.Empty)
                {
                    this.messageString = "This license is not registered \nas a previous purchase.";
                }
                if (theresult == "Error")
                {
                    this.messageString = "Please connect your computer to the \nInternet to validate your subscription.";
                }
                string MacAddress;
                MacAddress = GUIAbout.getMacAddress();
                if (theresult == MacAddress && StatusText == "EXPIRED")
                {
                    this.messageString = "This subscription has expired.\nPlease visit www.froggames.example to renew it.";
                }
                // Only a result equal to this machine's value together with a VALID status unlocks
                // the game and stores the expiry text in GUIAbout.expiration.
                if (theresult == MacAddress && StatusText == "VALID")
                {
                    GUIAbout.unlocked = true;
                    GUIAbout.expiration = ExpirationText;
                }
                // Any other non-empty result except "Unassigned" is reported as the key being
                // registered to another computer.
                if (theresult != null && theresult != "Error" && theresult != MacAddress && theresult != string.Empty && theresult != "Unassigned")
                {
                    this.messageString = "There is another computer \nregistered with this license.";
                }
            }
            else
            {
                string ExpectedCode;
                // Coins are zeroed before the pay-per-play check, so a mismatched or failed check
                // leaves no coins from an earlier run.
                GUIAbout.koins = 0;
                ExpectedCode = GUIAbout.generatePassword(theemail, "PayPerPlay");
                if (object.Equals(ExpectedCode, thecode))
                {
                    UnityEngine.WWWForm SubscriptionForm = new UnityEngine.WWWForm();
                    SubscriptionForm.AddField("id", "null");
                    SubscriptionForm.AddField("Key", (string)thecode);
                    // Same request as the subscription path, but sent to GUIAbout.thepaddress;
                    // field 2 of the reply is parsed as the coin count.
                    WWW SubscriptionReply = new WWW(GUIAbout.thepaddress, SubscriptionForm);
                    string[] CoinReplyParts;
                    int CoinCount = 0;
                    yield return SubscriptionReply;
                    if (string.IsNullOrEmpty(SubscriptionReply.error))
                    {
                        theresult = SubscriptionReply.text;
                        if (theresult != null && theresult != string.Empty)
                        {
                            theresult = theresult.Replace("<br", string.Empty);
                            CoinReplyParts = theresult.Split(">"[0]);
                            theresult = CoinReplyParts[1];
                            CoinCount = UnityScript.Lang.UnityBuiltins.parseInt(CoinReplyParts[2]);
                        }
                    }
                    else
                    {
                        theresult = "Error";
                    }
                    if (theresult == null)
                    {
                        SubscriptionReply = new WWW(GUIAbout.thepaddress, SubscriptionForm);
                        yield return new WaitForSeconds((float)2);
                        yield return SubscriptionReply;
                        if (string.IsNullOrEmpty(SubscriptionReply.error))
                        {
                            theresult = SubscriptionReply.text;
                            if (theresult != null && theresult != string.Empty)
                            {
                                theresult = theresult.Replace("<br", string.Empty);
                                CoinReplyParts = theresult.Split(">"[0]);
                                theresult = CoinReplyParts[1];
                                CoinCount = UnityScript.Lang.UnityBuiltins.parseInt(CoinReplyParts[2]);
                            }
                        }
                        else
                        {
                            theresult = "Error";
                        }
                    }
                    if (theresult == string.Empty)
                    {
                        this.messageString = "This license is not registered \nas a previous purchase.";
                    }
                    if (theresult == "Error")
                    {
                        this.messageString = "Please connect your computer to the \nInternet to validate your game coins.";
                    }
                    string CoinMacAddress;
                    CoinMacAddress = GUIAbout.getMacAddress();
                    // Coins are granted only when the result matches this machine; a count below 1
                    // shows the out-of-coins message and stores 0.
                    if (theresult == CoinMacAddress)
                    {
                        GUIAbout.koins = CoinCount;
                        if (CoinCount < 1)
                        {
                            this.messageString = "Your game coins are finished. Please visit \nwww.froggames.example to purchase some more.";
                            GUIAbout.koins = 0;
                        }
                    }
                    if (theresult != null && theresult != "Error" && theresult != CoinMacAddress && theresult != string.Empty && theresult != "Unassigned")
                    {
                        this.messageString = "There is another computer \nregistered with this license.";
                    }
                }
                else
                {
                    // This is the last key kind tried; a mismatch here locks the game and reports
                    // a wrong email or code.
                    ExpectedCode = GUIAbout.generatePassword(theemail, "Crazy");
                    if (!object.Equals(ExpectedCode, thecode))
                    {
                        GUIAbout.unlocked = false;
                        this.messageString = "Email or KeyCode is not correct.";
                    }
                    else
                    {
                        // On the dashboard player, a matching code unlocks the game without any
                        // server request.
                        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXDashboardPlayer)
                        {
                            GUIAbout.unlocked = true;
                        }
                        else
                        {
                            // This form also sends a Game field, and the whole reply text is
                            // compared as the result, with no '<br' parsing.
                            UnityEngine.WWWForm CrazyForm = new UnityEngine.WWWForm();
                            CrazyForm.AddField("id", "null");
                            CrazyForm.AddField("Game", "Crazy Toad");
                            CrazyForm.AddField("Key", (string)thecode);
                            WWW SubscriptionReply = new WWW(GUIAbout.themaddress, CrazyForm);
                            yield return SubscriptionReply;
                            if (string.IsNullOrEmpty(SubscriptionReply.error))
                            {
                                theresult = SubscriptionReply.text;
                            }
                            else
                            {
                                theresult = "Error";
                            }
                            if (theresult == null)
                            {
                                SubscriptionReply = new WWW(GUIAbout.themaddress, CrazyForm);
                                yield return new WaitForSeconds((float)2);
                                yield return SubscriptionReply;
                                if (string.IsNullOrEmpty(SubscriptionReply.error))
                                {
                                    theresult = SubscriptionReply.text;
                                }
                                else
                                {
                                    theresult = "Error";
                                }
                            }
                            // An empty reply locks the game and says that the key is not
                            // registered.
                            if (theresult == string.Empty)
                            {
                                UnityEngine.Debug.Log("DDD " + theresult);
                                this.messageString = "This license is not registered \nas a previous purchase.";
                                GUIAbout.unlocked = false;
                            }
                            // In this path a request error unlocks the game, whereas the other two
                            // paths only show a connection message.
                            if (theresult == "Error")
                            {
                                GUIAbout.unlocked = true;
                            }
                            string FallbackMacAddress;
                            FallbackMacAddress = GUIAbout.getMacAddress();
                            if (theresult == FallbackMacAddress)
                            {
                                GUIAbout.unlocked = true;
                            }
                            // Any other non-empty reply except "Unassigned" locks the game again
                            // and shows the other-computer message.
                            if (theresult != null && theresult != "Error" && theresult != FallbackMacAddress && theresult != string.Empty && theresult != "Unassigned")
                            {
                                this.messageString = "There is another computer \nregistered with this license.";
                                GUIAbout.unlocked = false;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            GUIAbout.unlocked = false;
        }
        // The version checks run whatever the licence outcome was; on an error, each field keeps
        // its previous value.
        WWW VersionRequest = new WWW("http://www.froggames.example/CrazyToad/downloads/version.txt");
        yield return VersionRequest;
        if (string.IsNullOrEmpty(VersionRequest.error))
        {
            publishedversion = VersionRequest.text;
        }
        VersionRequest = new WWW("http://www.froggames.example/CrazyToad/downloads/mayorversion.txt");
        yield return VersionRequest;
        if (string.IsNullOrEmpty(VersionRequest.error))
        {
            publmayorversion = VersionRequest.text;
        }
        // The previous-version file is fetched only on the macOS player.
        if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            VersionRequest = new WWW("http://www.froggames.example/CrazyToad/downloads/preversion.txt");
            yield return VersionRequest;
            if (string.IsNullOrEmpty(VersionRequest.error))
            {
                previousversion = VersionRequest.text;
            }
        }
        // An update is downloaded only when the published version differs from the built-in one
        // while the major version matches; a different major version instead shows the download
        // button in OnGUI.
        if (!object.Equals(publishedversion, gameversion) && object.Equals(publmayorversion, mayorversion) && Application.platform == RuntimePlatform.OSXPlayer)
        {
            updating = true;
            upgprogress = 0;
            WWW UpdateDownload = new WWW("http://www.froggames.example/CrazyToad/downloads/Data.zip");
            // Polls the request every 0.1 seconds, copying its progress for the bar drawn by
            // OnGUI.
            while (!UpdateDownload.isDone)
            {
                upgprogress = UpdateDownload.progress;
                yield return new WaitForSeconds(0.1f);
            }
            if (string.IsNullOrEmpty(UpdateDownload.error))
            {
                // A relative path, resolved against the process's current directory; on an error,
                // only "Error" is printed.
                System.IO.File.WriteAllBytes("Crazy Toad.app/Contents/Data.zip", UpdateDownload.bytes);
            }
            else
            {
                print("Error");
            }
            // The installed message and the two-second wait follow whether or not the download
            // succeeded.
            messageString = "Update Installed. Changes will not take \nplace until you next run the Game.";
            updating = false;
            yield return new WaitForSeconds(2);
        }
        else
        {
            if (!object.Equals(publishedversion, gameversion) && object.Equals(publmayorversion, mayorversion) && Application.platform == RuntimePlatform.WindowsPlayer)
            {
                updating = true;
                upgprogress = 0;
                WWW UpdateDownload = new WWW("http://www.froggames.example/CrazyToad/downloads/WData.zip");
                while (!UpdateDownload.isDone)
                {
                    upgprogress = UpdateDownload.progress;
                    yield return new WaitForSeconds(0.1f);
                }
                if (string.IsNullOrEmpty(UpdateDownload.error))
                {
                    // For example, a dataPath of C:/Games/Crazy_Toad_Data loses its last 16
                    // characters, "/Crazy_Toad_Data", giving C:/Games, then C:\Games after the
                    // slash swap, so the file is written to C:\Games\Crazy_Toad_Data\Data.zip.
                    string DataFolderPath = Application.dataPath.Substring(0, (Application.dataPath.Length - 16));
                    DataFolderPath = DataFolderPath.Replace("/", "\\");
                    string UpdateFilePath = DataFolderPath + "\\Crazy_Toad_Data\\Data.zip";
                    System.IO.File.WriteAllBytes(UpdateFilePath, UpdateDownload.bytes);
                }
                else
                {
                    print("Error");
                }
                messageString = "Update Installed. Changes will not take \nplace until you next run the Game.";
                updating = false;
                yield return new WaitForSeconds(2);
            }
        }
        // Set only here, after the licence checks and the version work, including any update
        // download.
        allchecks = true;
    }

    public virtual void Update()
    {
        if (!MyVideoTexture.isPlaying && !this.audio.isPlaying && allchecks)
        {
            UnityEngine.Application.LoadLevel("Game");
        }
        // After 15 seconds of play time, unless an update is downloading, Update ends the splash:
        // it recomputes the unlock from the "Crazy" key alone, replacing any subscription or coin
        // result, and then loads the scene, repeating this every frame until the load takes
        // effect.
        if (!(UnityEngine.Time.time <= 15) && !updating)
        {
            GUIAbout.unlocked = false;
            string actualpassword;
            actualpassword = GUIAbout.generatePassword(theemail, "Crazy");
            if (object.Equals(actualpassword, thecode))
            {
                GUIAbout.unlocked = true;
            }
            UnityEngine.Application.LoadLevel("Game");
        }
    }

    public virtual void OnGUI()
    {
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0f, 1f, 0f)), new Vector3(1f * Screen.width / GUISettingss.widthLimit, 1f * Screen.width / GUISettingss.widthLimit, 1));
        int _sw = GUISettingss.widthLimit;
        int _sh = GUISettingss.widthLimit * Screen.height / Screen.width;
        GUI.Box(new Rect(_sw / 2 - 300, _sh / 2 - 200, 600, 400), MyVideoTexture);
        // skinrest becomes the global GUI skin, so the alignment change also alters that skin; it
        // is set to UpperCenter for the message and put back to UpperLeft at the end.
        GUI.skin = skinrest;
        GUI.skin.label.alignment = TextAnchor.UpperCenter;
        GUI.Label(new Rect(_sw / 2 - 200, _sh - 180, 400, 50), this.messageString);
        // Because of the short-circuiting &&, the button is drawn only when the fetched major
        // version differs from the built-in one; each platform opens its own archive, and Linux
        // goes through Shell.shell with xdg-open.
        if (!object.Equals(publmayorversion, mayorversion) && GUI.Button(new Rect(_sw / 2 - 120, _sh - 80, 240, 60), "Download New Version"))
        {
            if (Application.platform == RuntimePlatform.OSXPlayer)
            {
                Application.OpenURL("http://www.froggames.example/CrazyToad/downloads/MacOSX/CrazyToad.zip");
            }
            if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                Application.OpenURL("http://www.froggames.example/CrazyToad/downloads/Windows/CrazyToad.zip");
            }
            if (Application.platform == RuntimePlatform.LinuxPlayer)
            {
                Shell.shell("xdg-open", "http://www.froggames.example/CrazyToad/downloads/Linux/CrazyToad.zip");
            }
        }
        // An empty button serves as the frame, and an inner one 200 times the progress wide serves
        // as the fill; clamping the progress to at least 0.05 keeps a 10-unit sliver visible at
        // the start.
        if (updating)
        {
            GUI.Label(new Rect(Screen.width / 2 - 50, Camera.main.pixelRect.height - 70, 200, 20), "Updating the Game...");
            GUI.Button(new Rect(Screen.width / 2 - 105, Camera.main.pixelRect.height - 50, 210, 20), string.Empty);
            if (upgprogress < 0.05f)
            {
                upgprogress = 0.05f;
            }
            GUI.Button(new Rect(Screen.width / 2 - 100, Camera.main.pixelRect.height - 45, 200 * upgprogress, 10), string.Empty);
        }
        GUI.skin.label.alignment = TextAnchor.UpperLeft;
    }
}
