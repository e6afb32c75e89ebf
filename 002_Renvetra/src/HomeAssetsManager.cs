/*
 * Manages home-screen images stored under persistentDataPath/GameAssets. PopulateDownloadAsset
 * lists the book and featured ids whose images are missing, and LoadAllAssets downloads them only
 * when that list is non-empty before setting HasLoadHomeAsset. The loaders read the JPG thumb,
 * banner and featured files into RGBA32 textures, and ClearBookAssets deletes a book's stored
 * files. Shop banners are fetched over the network into an in-memory cache keyed "banner" + id,
 * and Init resets all of this state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

public static class HomeAssetsManager
{
    private static List<string> _bookIds = null;
    /// <summary>
    /// Becomes true only through LoadLocalAssets, either after the download succeeds or when none
    /// is needed; a failed download leaves it false.
    /// </summary>
    private static bool _hasLoadHomeAsset = false;
    public static bool HasLoadHomeAsset
    {
        get
        {
            return _hasLoadHomeAsset;
        }
    }

    /// <summary>
    /// Created by the first successful shop download and null until then.
    /// </summary>
    private static Dictionary<string, Texture2D> _shopImages;

    public static void Init()
    {
        _bookIds = null;
        _hasLoadHomeAsset = false;
        _shopImages = null;
    }

    /// <summary>
    /// Deletes version.txt, only the files starting with "bg" in Background, and six asset folders
    /// recursively; missing paths are skipped. The Cover folder is left alone, so home icons and
    /// banners stay usable. The work is synchronous, and onFinish fires right after it.
    /// </summary>
    public static void ClearBookAssets(string bookId, UnityAction onFinish)
    {
        string[] assetsCoverPath = new string[]
        {
            Application.persistentDataPath, "GameAssets", bookId, "version.txt"
        };

        string coverPath = AssetsManager.CreatePath(assetsCoverPath);

        if (File.Exists(coverPath))
            File.Delete(coverPath);

        assetsCoverPath = new string[]
        {
            Application.persistentDataPath, "GameAssets", bookId, "Background"
        };

        coverPath = AssetsManager.CreatePath(assetsCoverPath);

        if (Directory.Exists(coverPath))
        {
            string fileName = "bg*";

            string[] files = Directory.GetFiles(coverPath, fileName);

            for (int i = 0; i < files.Length; i++)
                File.Delete(files[i]);
        }
            

        DeleteAssetsFolder(bookId, "Characters");
        DeleteAssetsFolder(bookId, "BGM");
        DeleteAssetsFolder(bookId, "SFX");
        DeleteAssetsFolder(bookId, "Full Image Choice");
        DeleteAssetsFolder(bookId, "Image Choice");
        DeleteAssetsFolder(bookId, "Feedback Icon");

        if (onFinish != null)
            onFinish.Invoke();
    }

    /// <summary>
    /// Deletes the whole folder with its contents, and does nothing when it does not exist.
    /// </summary>
    private static void DeleteAssetsFolder(string bookId, string folderName)
    {
        string[] assetsCoverPath = new string[]
        {
                Application.persistentDataPath, "GameAssets", bookId, folderName
        };

        string coverPath = AssetsManager.CreatePath(assetsCoverPath);

        if (Directory.Exists(coverPath))
            Directory.Delete(coverPath, true);
    }

    public static void DownloadCGs(string bookId, List<string> cgsIds, UnityAction onSuccess, UnityAction<int, string> onFailed)
    {
        APIConnector.Instance.API.DownloadAlbum(bookId, true, null, onSuccess, onFailed);
    }

    /// <summary>
    /// Loads all assets.
    /// </summary>
    /// <param name="OnFailed">On failed.</param>
    /// <param name="onProgress">On progress.</param>
    public static void LoadAllAssets(UnityAction<int, string> OnFailed, UnityAction<float, string> onProgress)
    {
        _bookIds = PopulateDownloadAsset();

        if (_bookIds.Count > 0)
        {
            // LoadLocalAssets is the download's success callback; on failure OnFailed runs and
            // HasLoadHomeAsset stays false.
            APIConnector.Instance.API.DownloadHomeAsset(onProgress, LoadLocalAssets, OnFailed);
        }
        else
        {
            LoadLocalAssets();
        }
    }

    private static void LoadLocalAssets()
    {
        _bookIds = null;

        _hasLoadHomeAsset = true;
    }


    /// <summary>
    /// Populates the download asset.
    /// </summary>
    /// <returns>List of Book Id</returns>
    public static List<string> PopulateDownloadAsset()
    {
        // The HashSet yields each book id once.
        HashSet<string> ids = HomeDataManager.GetAllBookId();
        List<string> rdyToDown = new List<string>();

        foreach (string bookId in ids)
        {
            // Check cover icon
            string[] assetsCoverPath = new string[]
            {
                Application.persistentDataPath, "GameAssets", bookId, "Cover/thumb"
            };

            string coverPath = AssetsManager.CreatePath(assetsCoverPath);
            coverPath = AssetsManager.SearchJPGFile(coverPath);

            // continue stops at the first missing image, so a book missing both thumb and banner
            // is added only once. For example, a book with its thumb present but its banner
            // missing is added by the second check.
            if (string.IsNullOrEmpty(coverPath))
            {
                // Nothing to Load
                // Need cover thumbnail
                rdyToDown.Add(bookId);
                continue;
            }


            // Check cover banner
            assetsCoverPath = new string[]
            {
                Application.persistentDataPath, "GameAssets", bookId, "Cover/banner"
            };
            coverPath = AssetsManager.CreatePath(assetsCoverPath);
            coverPath = AssetsManager.SearchJPGFile(coverPath);

            if (string.IsNullOrEmpty(coverPath))
            {
                // Nothing to Load
                // Need cover Banner
                rdyToDown.Add(bookId);
                continue;
            }

        }

        // Featured images live in their own folder named by featured id, and each missing one adds
        // its id.
        for (int i = 0; i < HomeDataManager.FeaturedBooks.List.Count; i++)
        {
            // Check cover icon
            string[] assetsCoverPath = new string[]
            {
                Application.persistentDataPath, "GameAssets", "Featured", HomeDataManager.FeaturedBooks.List[i].Id
            };

            string coverPath = AssetsManager.CreatePath(assetsCoverPath);
            coverPath = AssetsManager.SearchJPGFile(coverPath);

            if (string.IsNullOrEmpty(coverPath))
            {
                // Nothing to Load
                // Need cover thumbnail
                rdyToDown.Add(HomeDataManager.FeaturedBooks.List[i].Id);
            }
        }

        return rdyToDown;
    }

    /// <summary>
    /// Loads the featured.
    /// </summary>
    /// <returns>The featured.</returns>
    /// <param name="id">Identifier.</param>
    public static Texture2D LoadFeatured(string id)
    {
        string[] assetsCoverPath = new string[]
        {
                Application.persistentDataPath, "GameAssets", "Featured", id
        };

        string coverPath = AssetsManager.CreatePath(assetsCoverPath);
        // The result is passed straight to LoadTexture, the same path-or-empty value that
        // PopulateDownloadAsset tests, so the image should have been downloaded first.
        coverPath = AssetsManager.SearchJPGFile(coverPath);

        return AssetsManager.LoadTexture(coverPath, TextureFormat.RGBA32);
    }

    /// <summary>
    /// Loads the icon.
    /// </summary>
    /// <param name="bookId">Book identifier.</param>
    public static Texture2D LoadIcon(string bookId)
    {
        string[] assetsCoverPath = new string[]
        {
                Application.persistentDataPath, "GameAssets", bookId, "Cover/thumb"
        };

        string coverPath = AssetsManager.CreatePath(assetsCoverPath);
        coverPath = AssetsManager.SearchJPGFile(coverPath);

        return AssetsManager.LoadTexture(coverPath, TextureFormat.RGBA32);
    }



    /// <summary>
    /// Loads the banner.
    /// </summary>
    /// <param name="bookId">Book identifier.</param>
    public static Texture2D LoadBanner(string bookId)
    {
        string[] assetsCoverPath = new string[]
        {
                Application.persistentDataPath, "GameAssets", bookId, "Cover/banner"
        };

        string coverPath = AssetsManager.CreatePath(assetsCoverPath);
        coverPath = AssetsManager.SearchJPGFile(coverPath);

        return AssetsManager.LoadTexture(coverPath, TextureFormat.RGBA32);
    }

    /// <summary>
    /// Will be triggers when asset loaded
    /// </summary>
    private static void OnAssetLoaded()
    {

    }

    public static void ClearShopImage()
    {
        if (_shopImages != null)
            _shopImages.Clear();
    }

    /// <summary>
    /// After LoadShopBanner returns null, callers can poll this to learn when the download has
    /// finished.
    /// </summary>
    public static bool HasShopBanner(string id)
    {
        if (_shopImages == null)
            return false;

        return _shopImages.ContainsKey("banner" + id);
    }

    /// <summary>
    /// Returns the cached texture, or starts a download on CoroutinePlayer and returns null at
    /// once, so the texture is only available on a later call. Each miss starts a new download, and
    /// only the first to finish is stored.
    /// </summary>
    public static Texture2D LoadShopBanner(string link, string id)
    {
        if (_shopImages != null && _shopImages.ContainsKey("banner" + id))
        {
            return _shopImages["banner" + id];
        }
        else
        {
            CoroutinePlayer.Instance.PlayCoroutine(DownloadShopImage(link, "banner" + id));

            return null;
        }
    }

    /// <summary>
    /// Needs a CoroutinePlayer in the scene. The texture is cached only when the request reports no
    /// error, and the request is disposed either way.
    /// </summary>
    private static IEnumerator DownloadShopImage(string link, string id)
    {
        var imageWWW = new WWW(link);
        yield return imageWWW;

        if (imageWWW.error == null)
        {
            if (_shopImages == null)
                _shopImages = new Dictionary<string, Texture2D>();

            if (!_shopImages.ContainsKey(id))
                _shopImages.Add(id, imageWWW.texture);
        }
        imageWWW.Dispose();
    }
}
