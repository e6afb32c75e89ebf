/*
 * Developer test harness of inspector and context-menu actions. It creates a folder under
 * persistent data, checks for and loads a PNG from it into a texture, serializes a sample bookmark
 * to JSON, lists files, splits label text, drives a Writer, runs a regex, and calls asset-manager
 * loads and deletions. Only LoadAsset, Load and UpdateEyeTexture call one another.
 */
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class TestLoad : MonoBehaviour {
    public Texture2D Default;
    public UILabel text;
    public Writer Write;
    public AudioSource Source;
    public string test = @"\test\mc-eyes.png";
    public void CreateDir()
    {
        // Paths are built with backslashes, replacing the forward slashes of persistentDataPath,
        // so the appended Windows-style parts match.
        Directory.CreateDirectory(Application.persistentDataPath.Replace('/','\\') + @"\test");

    }

    public void Check()
    {
        Debug.Log(Application.persistentDataPath.Replace('/', '\\') + @"\test");

        // test is a relative path that starts with a backslash and is appended directly.
        if (File.Exists(Application.persistentDataPath.Replace('/', '\\') + test))
        {
            Debug.Log("Exist");
        }
        else
        {
            Debug.Log("NEIN");
        }
       
    }

    public void LoadAsset()
    {
        StartCoroutine(Load());
    }

    public IEnumerator Load()
    {
        // A 4x4 placeholder that LoadImageIntoTexture fills with the file's image.
        Texture2D avatarAsset = new Texture2D(4, 4, TextureFormat.DXT1, false);
        string fileLocationPNG = Application.persistentDataPath.Replace('/', '\\') + @"\test\mc-eyes.png";
        Debug.Log(fileLocationPNG);
        // A missing file logs nothing and skips the copy.
        if (File.Exists(fileLocationPNG))
        {
            using (WWW wwwPNG = new WWW("file://" + fileLocationPNG))
            {
                yield return wwwPNG;
                if (string.IsNullOrEmpty(wwwPNG.error))
                {
                    wwwPNG.LoadImageIntoTexture(avatarAsset);
                    UpdateEyeTexture(avatarAsset);
                }
                else
                {
                    Debug.Log(wwwPNG.error);
                }
            }
        }
        // The temporary texture is destroyed in every case, after any copy into Default.
        Destroy(avatarAsset);
    }

    public void UpdateEyeTexture(Texture2D eyeTexture)
    {
        if (eyeTexture == null)
        {
            return;
        }
        // Copies pixels instead of swapping the reference, so everything already using Default
        // shows the new image; SetPixels32 needs the pixel count to match Default's size.
        var pixels = eyeTexture.GetPixels32();
        Default.SetPixels32(pixels);
        Default.Apply();
       
    }

    /// <summary>
    /// Fills every section of a BookmarkData with sample values and logs the JSON, to check how it
    /// serializes.
    /// </summary>
    public void TestJObject()
    {
        BookmarkData book = new BookmarkData();
        book.PlayerId = "a";
        book.BookId = "book1";
        book.LastChapter = "aaaa";
        book.IsBookmarked = true;
        book.StateData = new VisnovStateData();
        book.StateData.ChapterId = "asdasd";
        book.StateData.BlockName = "aaaa";
        book.StateData.CommandIndex = 1;
        book.StateData.BGM = new PlayBGM();
        book.StateData.BGM.SoundId = "sound1";
        book.StateData.BGM.SoundName = "sound1";
        book.StateData.BGM.BlockName = "aaaaaa";
        book.StateData.BGM.FadeDuration = 0.5f;
        book.StateData.BGM.Index = 1;
        book.StateData.BGM.Type = "PlayBGM";
        book.StateData.BGM.StartTime = 0.1f;

        book.StateData.BGId = "kamar";
        book.StateData.BGPosition = "left";

        book.StateData.CharaData = new Dictionary<string, CharacterData>();
        book.StateData.CharaData.Add("chris", new CharacterData());

        book.StateData.Chats = new List<SayChat>();
        SayChat chat = new SayChat();
        chat.CharaName = "chris";
        chat.ChatText = "halo";
        book.StateData.Chats.Add(chat);

        book.StateData.PhoneBG = "kamarchris";
        book.StateData.CallerId = "chris";

        book.StateData.ChatData = new StartChat();
        book.StateData.ChatData.ChatTitle = "chat sama chris";
        book.StateData.ChatData.BlockName = "aaaaa";
        book.StateData.ChatData.PopUpText = "wow";
        book.StateData.ChatData.Type = "StartChat";

        book.CGList = new List<string>();
        book.CGList.Add("aksjdhakjsdh");

        book.Variables = new List<Variable>();
        book.TempVar = new List<Variable>();
        Variable var = new Variable();
        var.Name = "testvar";
        var.Type = EnumList.VarType.Int;
        var.IntValue = 1;

        Variable var2 = new Variable();
        var2.Name = "testvar1";
        var2.Type = EnumList.VarType.String;
        var2.StringValue = "waw";

        Variable var3 = new Variable();
        var3.Name = "testvar2";
        var3.Type = EnumList.VarType.Boolean;
        var3.BoolValue = true;

        book.Variables.Add(var);
        book.Variables.Add(var2);
        book.Variables.Add(var3);

        // The same three Variable objects go into both Variables and TempVar, so the JSON shows
        // them twice.
        book.TempVar.Add(var);
        book.TempVar.Add(var2);
        book.TempVar.Add(var3);

        book.PremiumChoices = new List<string>();
        book.PremiumChoices.Add("aaaaskdjhakjsdh");
        book.PremiumChoices.Add("kuhkjdshf");


        string result = JsonConvert.SerializeObject(book);
        Debug.Log(result);
    }



    public void GetFiles()
    {
        string path = Application.persistentDataPath.Replace('/', '\\') + @"\test";
        string[] j = Directory.GetFiles(path);
        for (int i=0; i<j.Length;i++)
        {
            Debug.Log(j[i]);
        }
    }

    public void GetProcessedText()
    {
        string t = text.processedText;
        // Logs how many newline-separated lines the label's processed text has.
        string[] j = t.Split('\n');
        Debug.Log(j.Length);
    }

    public void StartWrite()
    {
        string t = text.processedText;
        // Hands the label and its processed text to the Writer, then runs its write coroutine from
        // this component.
        Write.RegisterData(text, null, t, false);
        StartCoroutine(Write.Write());
    }

    public void TestRegex()
    {
        // Captures the text between braces that starts with a word character, lazily up to the
        // first closing brace, so the sample logs "Attack:FF00FF" and "Defense1".
        Regex rgx = new Regex(@"\{(\w.*?)}");
        string input = "Increase damage by {Attack:FF00FF} and {Defense1}";
        MatchCollection mc = rgx.Matches(input);

        for (int i=0; i<mc.Count; i++)
        {
            Debug.Log(mc[i].Groups[1]);
        }
    }

    [ContextMenu("Create Book")]
    public void CreateBook()
    {
        AssetsManager.Book = new Book();
        AssetsManager.Book.Id = "book5b1f48f192fa7854523112";

    }

    [ContextMenu("Load 30 BG")]
    public void Load30BG()
    {
        // Requests 30 backgrounds named with copy indexes 0 to 29, each with an empty second
        // argument.
        for (int i=0; i<30; i++)
        {
            AssetsManager.LoadBG("bg - Copy (" + i + ")", string.Empty);
        }
       
    }

    [ContextMenu("Load Audio")]
    public void LoadAudio()
    {
        // LoadSound runs as a coroutine here and passes the loaded clip to PlaySFX as its
        // callback.
        StartCoroutine(AssetsManager.LoadSound("sfx5b1f4b6cadd3a341767030", AssetsManager.SoundType.SFX, PlaySFX));
    }

    public void PlaySFX(AudioClip clip)
    {
        Debug.Log("PLAY ");
        Source.PlayOneShot(clip);
    }

    [ContextMenu("Check label")]
    public void CheckLabel()
    {
        Debug.Log(text.trueTypeFont);
        // Checks the label's font by name only.
        if (text.trueTypeFont.name == "Roboto-Bold")
        {
            Debug.Log("BETUL");
        }
    }

    [ContextMenu("Delete Asset")]
    public void DeleteAsset()
    {
        HomeAssetsManager.ClearBookAssets("book5c08774b51fff593209692", null);
    }

}
