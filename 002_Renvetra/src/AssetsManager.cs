/*
 * Loads a book's downloaded assets from the device's persistent data folder under GameAssets/<book
 * id>/ and keeps static state for the book being played. The texture loaders build a path with
 * CreatePath, try several file extensions in turn, and pass the final path to LoadTexture, which
 * returns null when no file exists. Sound loading runs as coroutines that read .ogg files through
 * WWW and hand the clip to a callback. Init must run before the cache and counter methods, because
 * it creates the dictionaries they write to. The character, background, image and sound loaders
 * read Book.Id, so Book must be set before they run.
 */
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

public static class AssetsManager
{

    #region Property
    /// <summary>
    /// Current book: its Id names the asset folder for most loaders, and GetChapterIndex searches
    /// its ChapterList.
    /// </summary>
    public static Book Book = null;
    /// <summary>
    /// Matched by Id against Book.ChapterList in GetChapterIndex.
    /// </summary>
    public static Chapter Chapter = null;
    /// <summary>
    /// Set by _LoadBookCover and cleared by InitAll; Init leaves it as it is.
    /// </summary>
    public static Texture2D BookCover = null;
    private static Dictionary<string, Character> _characterList;
    private static Dictionary<string, AudioClip> _soundList;
    /// <summary>
    /// Clips that LoadSound keeps for SFX ids counted three or more times. The dictionary is
    /// created on first use and set back to null by Init, so LoadSound checks for null before the
    /// lookup.
    /// </summary>
    private static Dictionary<string, AudioClip> _sfxLists;
    /// <summary>
    /// Of these caches, Init creates only the BGM and SFX ones.
    /// </summary>
    private static Dictionary<string, string> _portraitCache = null;
    private static Dictionary<string, string> _avatarCache = null;
    private static Dictionary<string, string> _bgCache = null;
    private static Dictionary<string, string> _bgmCache = null;
    private static Dictionary<string, string> _sfxCache = null;
    private static Dictionary<string, string> _imageCache = null;
    private static Dictionary<string, string> _fullImageCache = null;
    private static Dictionary<string, string> _iconCache = null;
    private static Dictionary<string, string> _eyesCache = null;
    private static Dictionary<string, string> _mouthCache = null;
    /// <summary>
    /// Counts how often each sound id is registered through AddBGMCache or AddSFXCache. Both
    /// methods share this one dictionary, so a BGM and an SFX with the same id add to one count.
    /// </summary>
    private static Dictionary<string, int> _assetCounter = null;

    private static bool _hasLoadAll = false;
    /// <summary>
    /// OnAssetsLoaded lowers this count and sets _hasLoadAll once it reaches zero or below.
    /// </summary>
    private static int _assetsCount = 0;

    /// <summary>
    /// LoadSound reads Ambience from the SFX folder. LoadSoundAsset gives Ambience no folder, so
    /// Path.Combine skips the empty part.
    /// </summary>
    public enum SoundType
    {
        BGM,
        SFX,
        Ambience,
    }

    /// <summary>
    /// Each value selects the folder that LoadImage reads from.
    /// </summary>
    public enum ImageType
    {
        Image,
        FullImage,
        Icon
    }

    public static Dictionary<string, Character> CharacterList
    {
        get
        {
            return _characterList;
        }
        set
        {
            _characterList = value;
        }
    }

    public static Dictionary<string, AudioClip> SoundList
    {
        get
        {
            return _soundList;
        }
        set
        {
            _soundList = value;
        }
    }

    public static Dictionary<string, string> PortraitCache => _portraitCache;

    public static Dictionary<string, string> AvatarCache => _avatarCache;

    public static Dictionary<string, string> BgCache => _bgCache;

    public static Dictionary<string, string> BgmCache => _bgmCache;

    public static Dictionary<string, string> ImageCache => _imageCache;

    public static Dictionary<string, string> SfxCache => _sfxCache;

    public static Dictionary<string, string> FullImageCache => _fullImageCache;

    public static Dictionary<string, string> IconCache => _iconCache;

    public static Dictionary<string, string> EyesCache => _eyesCache;

    public static Dictionary<string, string> MouthCache => _mouthCache;

    public static bool HasLoadAll
    {
        get
        {
            return _hasLoadAll;
        }
        set
        {
            _hasLoadAll = value;
        }
    }

    public static int AssetsCount
    {
        get
        {
            return _assetsCount;
        }
        set
        {
            _assetsCount = value;
        }
    }
    #endregion

    #region Method
    /// <summary>
    /// Does the same as Init and also clears BookCover, which Init keeps.
    /// </summary>
    public static void InitAll()
    {
        BookCover = null;
        Init();
    }

    /// <summary>
    /// Resets per-book state: new empty character, sound, BGM, SFX and counter dictionaries, and no
    /// kept SFX clips. The AddSayCache, AddBGMCache and other Add methods write to these
    /// dictionaries, so they throw if called before this.
    /// </summary>
    public static void Init()
    {
        Book = null;
        Chapter = null;
        _sfxLists = null;
        _characterList = new Dictionary<string, Character>();
        _soundList = new Dictionary<string, AudioClip>();
        _bgmCache = new Dictionary<string, string>();
        _sfxCache = new Dictionary<string, string>();
        _assetCounter = new Dictionary<string, int>();

        _assetsCount = 0;
        _hasLoadAll = false;
    }

    /// <summary>
    /// Tries path + ".jpg" and then path + ".jpeg", and returns the first that exists, or an empty
    /// string. For example, "…/Background/bg01" returns "…/Background/bg01.jpeg" when only that
    /// file exists.
    /// </summary>
    public static string SearchJPGFile(string path)
    {
        string locPath = path + ".jpg";
        if (!File.Exists(locPath))
        {
            locPath = path + ".jpeg";
            if (!File.Exists(locPath))
            {
                return string.Empty;
            }
            else
            {
                return locPath;
            }
        }
        return locPath;
    }

    /// <summary>
    /// Reads the whole file into memory and decodes it with LoadImage, which resizes the 0×0
    /// texture to the image's size. It then compresses the texture and applies it. When the file is
    /// missing it logs and returns null, so callers must test for null.
    /// </summary>
    public static Texture2D LoadTexture(string path, TextureFormat format = TextureFormat.RGBA32)
    {
        if (File.Exists(path))
        {
            using (FileStream fileStream = File.Open(path, FileMode.Open))
            {
                Texture2D texture = new Texture2D(0, 0, format, false);
                byte[] bytes = new byte[fileStream.Length];
                fileStream.Read(bytes, 0, (int)fileStream.Length);
                texture.LoadImage(bytes);
                // Compress(true) asks for high-quality compression and works on the pixels
                // LoadImage has just decoded, so it must come after decoding.
                texture.Compress(true);
                texture.Apply();
                fileStream.Close();

                return texture;
            }
        }
        else
        {
            Debug.Log("TEXTURE NOT FOUND: " + path);
        }

        return null;
    }

    /// <summary>
    /// Looks for &lt;cgId&gt;.jpg or .jpeg in the selected book's subFolder and passes the texture
    /// to onComplete. A missing file, or a texture with zero width, goes to onFileNotExisted with a
    /// fixed message instead. Both callbacks run synchronously, before this method returns.
    /// </summary>
    public static void LoadCGLocal(string cgId, string subFolder, UnityAction<string, Texture2D> onComplete, UnityAction<string> onFileNotExisted)
    {
        string path1 = CreatePath(new string[] { Application.persistentDataPath , "GameAssets" , StaticData.SELECTED_BOOK_ID , subFolder , cgId });
        // When no file matches, SearchJPGFile returns an empty string; LoadTexture then logs and
        // returns null.
        path1 = SearchJPGFile(path1);

        var tex1 = LoadTexture(path1, TextureFormat.RGBA32);

        if (tex1 != null && tex1.width > 0)
        {
            onComplete(cgId, tex1);
        }
        else
        {
            onFileNotExisted("CG NOT FOUND");
        }
    }

    /// <summary>
    /// Returns true only when the CG exists as .jpg or .jpeg in both the Background folder and the
    /// Album folder of the given book. It checks Background first and returns false at once if that
    /// file is missing.
    /// </summary>
    public static bool IsCGAvailable(string bookId, string cgId)
    {
        // Check CG
        var path = CreatePath(new string[] { Application.persistentDataPath, "GameAssets", bookId, "Background", cgId });
        path = SearchJPGFile(path);

        if (!File.Exists(path))
        {
            return false;
        }

        // Check Album
        path = CreatePath(new string[] { Application.persistentDataPath, "GameAssets", bookId, "Album", cgId });
        path = SearchJPGFile(path);
        if (!File.Exists(path))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Joins the parts in order with Path.Combine, starting from an empty string. For example,
    /// {"A","B","c.png"} gives "A/B/c.png" with the platform's separator. An empty part is skipped,
    /// and a rooted part starts the path over.
    /// </summary>
    public static string CreatePath(string[] folders)
    {
        string final = string.Empty;
        for (int i = 0; i < folders.Length; i++)
        {
            final = Path.Combine(final, folders[i]);
        }
        return final;
    }

    /// <summary>
    /// The cover path comes from StaticData.SELECTED_BOOK_ID, read inside _LoadBookCover.
    /// </summary>
    public static void LoadBookCover(string bookId)
    {
        _LoadBookCover();
    }

    /// <summary>
    /// Reads Cover/cover.jpg or .jpeg; the part "Cover/cover" carries its own separator, which
    /// Path.Combine passes through. Unlike LoadTexture, this decodes into an ARGB32 texture without
    /// compressing it. A missing file leaves BookCover as an empty 0×0 texture rather than null.
    /// </summary>
    static void _LoadBookCover()
    {
        string path = CreatePath(new string[] { Application.persistentDataPath, "GameAssets", StaticData.SELECTED_BOOK_ID, "Cover/cover" });
        path = SearchJPGFile(path);
        if (File.Exists(path))
        {
            BookCover = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            using (FileStream fileStreamG = File.Open(path, FileMode.Open))
            {
                byte[] bytesG = new byte[fileStreamG.Length];
                fileStreamG.Read(bytesG, 0, (int)fileStreamG.Length);
                BookCover.LoadImage(bytesG);
            }
        }
        else
        {
            BookCover = new Texture2D(0, 0, TextureFormat.ARGB32, false);
            Debug.Log("Book Cover does not exist");
        }
    }

    /// <summary>
    /// Coroutine that loads &lt;soundId&gt;.ogg from the BGM or SFX folder through WWW and waits
    /// for the read to finish. A loaded clip is stored in _soundList under the value that _bgmCache
    /// holds for soundId. OnAssetsLoaded runs whether or not the clip loaded, so each started load
    /// lowers _assetsCount once.
    /// </summary>
    static IEnumerator LoadSoundAsset(string soundId, SoundType type)
    {
        string path = string.Empty;
        switch (type)
        {
            case SoundType.BGM:
                path = "BGM";
                break;
            case SoundType.SFX:
                path = "SFX";
                break;
        }

        AudioClip sound = null;
        
        string fileLocation = CreatePath(new string[] { Application.persistentDataPath, "GameAssets", Book.Id, path, soundId + ".ogg" });
        if (File.Exists(fileLocation))
        {
            using (WWW www = new WWW("file:///" + fileLocation))
            {
                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    sound = www.GetAudioClip();
                }
                else
                {
                    Debug.Log(www.error);
                }

            }
        }

        if (sound != null) {
            _soundList.Add(_bgmCache[soundId], sound);
        }
        else
        {
            Debug.Log("Audio: " + soundId + " not found");
        }

        OnAssetsLoaded();
    }

    /// <summary>
    /// Coroutine that passes onSuccess a clip, or null when the file is missing or WWW reports an
    /// error, so callers must handle null. A clip already kept in _sfxLists is returned at once,
    /// without reading the disk.
    /// </summary>
    public static IEnumerator LoadSound(string soundId, SoundType type, UnityAction<AudioClip> onSuccess)
    {
        if (_sfxLists != null && _sfxLists.ContainsKey(soundId))
        {
            onSuccess(_sfxLists[soundId]);
            yield break;
        }

        string path = string.Empty;
        switch (type)
        {
            case SoundType.BGM:
                path = "BGM";
                break;
            case SoundType.Ambience:
            case SoundType.SFX:
                path = "SFX";
                break;
        }

        string fileLocation = CreatePath(new string[] { Application.persistentDataPath, "GameAssets", Book.Id, path, soundId + ".ogg" });

        AudioClip clip = null;

        if (File.Exists(fileLocation))
        {
            using (WWW www = new WWW("file:///" + fileLocation))
            {
                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    clip = www.GetAudioClip();

                    // Keeps only SFX ids whose combined count from AddBGMCache and AddSFXCache is
                    // 3 or more; Ambience clips are never kept. For example, an id counted 3 times
                    // is stored on its first load and served from _sfxLists after that. An id
                    // counted 2 times is read from disk on every call.
                    if (type == SoundType.SFX && _assetCounter.ContainsKey(soundId) && _assetCounter[soundId] >= 3)
                    {
                        if (_sfxLists == null)
                        {
                            _sfxLists = new Dictionary<string, AudioClip>();
                        }
                        _sfxLists.Add(soundId, clip);
                    }
                }
                else
                {
                    Debug.Log(www.error);
                }

            }
        }

        // Runs whether or not a clip was loaded.
        onSuccess(clip);
    }

    /// <summary>
    /// Tries &lt;assetId&gt;.jpg, then .jpeg, then .png in the character's Avatar folder. If all
    /// are missing, the .png path goes to LoadTexture, which logs and returns null.
    /// </summary>
    public static Texture2D LoadAvatar(string charaName, string assetId)
    {
        string path = CreatePath(new string[] { Application.persistentDataPath, "GameAssets", Book.Id, "Characters", charaName, "Avatar", assetId + ".jpg" });

        if (!File.Exists(path))
        {
            path = CreatePath(new string[] { Application.persistentDataPath, "GameAssets", Book.Id, "Characters", charaName, "Avatar", assetId + ".jpeg" });
        }

        if (!File.Exists(path))
        {
            path = CreatePath(new string[] { Application.persistentDataPath, "GameAssets", Book.Id, "Characters", charaName, "Avatar", assetId + ".png" });
        }

        return LoadTexture(path, TextureFormat.RGBA32);
    }

    /// <summary>
    /// Builds a CharaVisual from Characters/&lt;charaName&gt;/&lt;assetId&gt;/&lt;assetId&gt; as
    /// png, then jpg, then jpeg, plus the EyesPosition.txt and MouthPosition.txt files in that
    /// folder. A missing image becomes an empty 0×0 texture. A missing position file defaults to "0
    /// 0", which gives Vector2.zero.
    /// </summary>
    public static CharaVisual LoadPortrait(string charaName, string assetId)
    {
        string path = CreatePath(new string[] { Application.persistentDataPath, "GameAssets", Book.Id, "Characters", charaName, assetId, assetId + ".png" });

        if (!File.Exists(path))
        {
            path = CreatePath(new string[] { Application.persistentDataPath, "GameAssets", Book.Id, "Characters", charaName, assetId, assetId + ".jpg" });
        }

        if (!File.Exists(path))
        {
            path = CreatePath(new string[] { Application.persistentDataPath, "GameAssets", Book.Id, "Characters", charaName, assetId, assetId + ".jpeg" });
        }
        
        Texture2D tex_png = LoadTexture(path, TextureFormat.RGBA32);

        if (tex_png == null)
        {
            tex_png = new Texture2D(0, 0, TextureFormat.ETC2_RGBA8, false);
        }

        string eyesPos;
        path = CreatePath(new string[] { Application.persistentDataPath, "GameAssets", Book.Id, "Characters", charaName, assetId, "EyesPosition.txt" });
        if (File.Exists(path))
        {
            eyesPos = File.ReadAllText(path);
        }
        else
        {
            eyesPos = "0 0";
        }

        string mouthPos;
        path = CreatePath(new string[] { Application.persistentDataPath, "GameAssets", Book.Id, "Characters", charaName, assetId, "MouthPosition.txt" });
        if (File.Exists(path))
        {
            mouthPos = File.ReadAllText(path);
        }
        else
        {
            mouthPos = "0 0";
        }

        if (tex_png != null)
        {
            CharaVisual visual = new CharaVisual();
            // The pivot is at the centre and there are 100 pixels per unit, so a 400×800 image
            // spans 4×8 world units.
            visual.Body = Sprite.Create(tex_png, new Rect(0, 0, tex_png.width, tex_png.height), new Vector2(0.5f, 0.5f), 100.0f);
            visual.Body.name = tex_png.name;
            if (eyesPos != null)
            {
                // The expected format is "x y" with one space, for example "12.5 -40", read with a
                // decimal point whatever the device's culture. float.Parse throws on bad input.
                string[] posString = eyesPos.Split(' ');
                visual.EyesPosition = new Vector2 {
                    x = float.Parse(posString[0], System.Globalization.CultureInfo.InvariantCulture),
                    y = float.Parse(posString[1], System.Globalization.CultureInfo.InvariantCulture)
                };
            }

            if (mouthPos != null)
            {
                // Uses the same "x y" format and the same parsing as the eyes position.
                string[] posString = mouthPos.Split(' ');
                visual.MouthPosition = new Vector2
                {
                    x = float.Parse(posString[0], System.Globalization.CultureInfo.InvariantCulture),
                    y = float.Parse(posString[1], System.Globalization.CultureInfo.InvariantCulture)
                };
            }

            return visual;
        }
        else
        {
            Debug.Log(charaName + " - " + assetId + " not found!");
        }

        return new CharaVisual
        {
            Body = null
        };
    }

    /// <summary>
    /// Tries only .png; a missing file gives null.
    /// </summary>
    public static Texture2D LoadEyes(string charaName, string assetId)
    {
        string path = CreatePath(new string[] { Application.persistentDataPath, "GameAssets", Book.Id, "Characters", charaName, "Eyes", assetId + ".png" });
        return LoadTexture(path, TextureFormat.RGBA32);
    }

    public static Texture2D LoadMouth(string charaName, string assetId)
    {
        string path = CreatePath(new string[] { Application.persistentDataPath, "GameAssets", Book.Id, "Characters", charaName, "Mouth", assetId + ".png" });
        return LoadTexture(path, TextureFormat.RGBA32);
    }

    /// <summary>
    /// Tries .jpg, then .jpeg, then .png in the book's Background folder, the same order as
    /// LoadAvatar.
    /// </summary>
    public static Texture2D LoadBG(string assetId, string assetName)
    {
        string path = CreatePath(new string[] { Application.persistentDataPath, "GameAssets", Book.Id, "Background", assetId + ".jpg" });

        if (!File.Exists(path))
        {
            path = CreatePath(new string[] { Application.persistentDataPath, "GameAssets", Book.Id, "Background", assetId + ".jpeg" });
        }

        if (!File.Exists(path))
        {
            path = CreatePath(new string[] { Application.persistentDataPath, "GameAssets", Book.Id, "Background", assetId + ".png" });
        }

        return LoadTexture(path, TextureFormat.RGBA32);
    }

    /// <summary>
    /// Maps the type to its folder and loads &lt;imageId&gt;.png. Returns null when the file is
    /// missing or the texture has zero width.
    /// </summary>
    public static Texture2D LoadImage(string imageId, ImageType type, string imageName)
    {
        string folder = string.Empty;
        switch (type)
        {
            case ImageType.Image:
                folder = "Image Choice";
                break;
            case ImageType.FullImage:
                folder = "Full Image Choice";
                break;
            case ImageType.Icon:
                folder = "Feedback Icon";
                break;
        }

        string path = CreatePath(new string[] { Application.persistentDataPath, "GameAssets", Book.Id, folder, imageId + ".png" });

        Texture2D tex = LoadTexture(path, TextureFormat.RGBA32);

        if (tex != null && tex.width > 0)
        {
            return tex;
        }
        return null;
    }

    /// <summary>
    /// The pending count is set to zero, so the check below passes and HasLoadAll becomes true at
    /// once.
    /// </summary>
    public static void LoadAllAssets()
    {
        _assetsCount = 0;

        if (_assetsCount <= 0)
        {
            _hasLoadAll = true;
        }
    }

    /// <summary>
    /// Registers a new Character under its name, with fresh CharacterData. Dictionary.Add throws on
    /// a duplicate name, so the Add*Cache callers check ContainsKey first.
    /// </summary>
    static void AddCharacter(string charaName, string id = "")
    {
        Character newChara = new Character();
        newChara.Data = new CharacterData();
        newChara.Data.Name = charaName;
        newChara.Data.Id = id;
        _characterList.Add(charaName, newChara);
    }

    /// <summary>
    /// Ignores null or empty names and leaves a name that is already listed untouched.
    /// </summary>
    public static void AddSayCache(string charaName)
    {
        if (!string.IsNullOrEmpty(charaName))
        {
            if (!_characterList.ContainsKey(charaName))
            {
                AddCharacter(charaName);
            }
        }
    }

    public static void AddAvatarCache(SetAvatar setAva)
    {
        if (!string.IsNullOrEmpty(setAva.CharaName))
        {
            if (!_characterList.ContainsKey(setAva.CharaName))
            {
                AddCharacter(setAva.CharaName);
            }
        }
    }

    /// <summary>
    /// Only this path stores a character id. A name first added by AddSayCache or AddAvatarCache
    /// keeps its empty id, even if this method later supplies one.
    /// </summary>
    public static void AddCharaCache(SetCharacter setChara)
    {
        if (!string.IsNullOrEmpty(setChara.CharaName))
        {
            if (!_characterList.ContainsKey(setChara.CharaName))
            {
                AddCharacter(setChara.CharaName, setChara.CharaId);
            }
        }
    }

    public static void AddBGCache(ChangeBG background)
    {
    }

    public static void AddImageCache(string imageId, string imageName)
    {
        if (string.IsNullOrEmpty(imageId))
        {
            return;
        }
    }

    public static void AddFullImageCache(string imageId, string imageName)
    {
        if (string.IsNullOrEmpty(imageId))
        {
            return;
        }
    }

    public static void AddIconCache(string imageId, string imageName)
    {
        if (string.IsNullOrEmpty(imageId))
        {
            return;
        }
    }

    /// <summary>
    /// Adds one use for the sound id, starting at 1. AddSFXCache updates the same counter, so
    /// LoadSound's threshold of 3 applies to the combined count.
    /// </summary>
    public static void AddBGMCache(Sound sound)
    {
        if (!_assetCounter.ContainsKey(sound.SoundId))
        {
            _assetCounter.Add(sound.SoundId, 1);
        }
        else
        {
            _assetCounter[sound.SoundId] += 1;
        }
    }

    public static void AddSFXCache(Sound sound)
    {
        if (!_assetCounter.ContainsKey(sound.SoundId))
        {
            _assetCounter.Add(sound.SoundId, 1);
        }
        else
        {
            _assetCounter[sound.SoundId] += 1;
        }
    }

    /// <summary>
    /// Counts one finished load; reaching zero or below marks everything as loaded. For example,
    /// with _assetsCount at 2, the second call takes it to 0 and sets HasLoadAll.
    /// </summary>
    static void OnAssetsLoaded()
    {
        _assetsCount--;

        if (_assetsCount <= 0)
        {
            Debug.Log("Has load all");
            _hasLoadAll = true;
        }
    }

    /// <summary>
    /// Splits the value stored under key on '|' and reports whether any piece equals searched
    /// exactly. For "a|b|c" and "b" it returns true; a missing key throws KeyNotFoundException.
    /// </summary>
    static bool SearchInList(string searched, string key, Dictionary<string, string> list)
    {
        string items = list[key];
        var splitted = items.Split('|');
        for(int i = 0; i < splitted.Length; i++)
        {
            if(splitted[i] == searched)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Compares the asset version the API reports for the selected book with the 1-based chapter
    /// number. For example, the chapter at index 2 is chapter 3: a version of 2 returns false, and
    /// 3 or more returns true. If the chapter is not found, the index -1 gives chapter 0.
    /// </summary>
    public static bool IsLatestAssets()
    {
        int lastVer = APIConnector.Instance.API.CheckVerAsset(StaticData.SELECTED_BOOK_ID);
        int chapNum = GetChapterIndex() + 1;

        if(lastVer < chapNum)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Searches Book.ChapterList in order by Id and returns the first match, or -1. Needs both Book
    /// and Chapter to be set.
    /// </summary>
    public static int GetChapterIndex()
    {
        for (int i = 0; i < Book.ChapterList.Count; i++)
        {
            if (Book.ChapterList[i].Id == Chapter.Id)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Logs one "&lt;id&gt; &lt;count&gt;" line per counted sound id, all in a single Debug.Log
    /// call.
    /// </summary>
    public static void PrintAssetCount()
    {
        string s = string.Empty;
        foreach (var item in _assetCounter.Keys)
        {
            s += item + " " + _assetCounter[item] + "\n";
        }
        Debug.Log(s);
    }
    #endregion
}
