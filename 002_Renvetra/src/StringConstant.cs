/// <summary>
/// Texts shown to the player, mostly Indonesian. Values with {0} and {1} are format strings, and
/// every placeholder needs an argument.
/// </summary>
public class StringConstant
{
    public const string LOCKED = "LOCKED";
    public const string PLAY = "PLAY";
    public const string HIDDEN_NAME = "???";
    public const string HOME = "HOME";
    public const string MAINTENANCE = "Maintenance";
    public const string ERROR = "ERROR";

    //UI Text
    public const string GEM_LABEL = "Diamond(s)";
    public const string ENERGY_LABEL = "Key(s)";

    //New Article
    public const string ADD_BOOKMARK = "Ditambahkan ke Bookmark";
    public const string REMOVE_BOOKMARK = "Dihapus dari Bookmark";

    /// <summary>
    /// For example, 3 and 10 give "Chapter 3 dari 10".
    /// </summary>
    public const string CHAPTER_INFO = "Chapter {0} dari {1}";
    public const string CHAPTER_CG = "CHAPTER {0}";

    //Binding Default Field
    public const string EMAIL_DEFAULT = "Email";

    //Reenter Password Field
    public const string PASS_DEFAULT = "1234";
    public const string ERR_REPASS_WRONG = "Password salah";

    public const string GUEST = "Guest";
    public const string COMPLETED = "Completed";
    public const string ONGOING = "On Going";

    //Reward for reading n chapter
    public const string REWARD_CHAPTER = "Hadiah membaca {0} chapter {1}";
    //Reward for watch ads
    public const string REWARD_ADS = "Hadiah menonton Ads";
    //Reward for binding account
    public const string REWARD_BINDING = "Terima kasih sudah mendaftar!";
    //Reward for doing quest
    public const string REWARD_QUEST = "Hadiah menyelesaikan quest";
    //Reward for facebook follow
    public const string REWARD_FOLLOW_FB = "Terima kasih sudah mengikuti Facebook kami";
    //Reward for instagram follow
    public const string REWARD_FOLLOW_IG = "Terima kasih sudah mengikuti Instagram kami";

    //Voucher reward
    public const string REWARD_VOUCHER = "Selamat kamu berhasil mendapatkan {0} {1}!";

    //Error email validation
    public const string ERROR_MAIL_FORMAT = "Email tidak valid";

    //Connection
    public const string ERROR_NO_INTERNET = "Tidak ada koneksi internet";

    //Watch ads
    public const string ERROR_NO_ADS = "Tidak ada Ads yang tersedia";

    //Shop
    public const string ERROR_NOT_AVAILABLE = "Produk ini hanya dapat dibeli 1 kali";

    //Facebook
    public const string FB_EMAIL_ERROR = "Alamat email dibutuhkan untuk menyimpan ID";

    /// <summary>
    /// Current and maximum amount, so 1 and 2 give "1/2".
    /// </summary>
    public const string ENERGY = "{0}/{1}";

    public const string ENERGY_NOTIF_TITLE = "Key Fully Charged";
    public const string ENERGY_NOTIF_MSG = "Cerita menarik lainnya menunggumu!";

    //Version
    public const string VERSION_BETA = "Version {0}";

    //Quest
    public const string QUEST_PROGRESS = "{0}/{1} completed";

    //Q Reward quantity
    public const string QREWARD_QTY = "x{0}";

    //Shop pricing
    public const string PRICING = "{0} {1}";
    
    //Ads Left
    public const string ADS_LEFT = "{0} left";
    public const string DOWNLOAD_NOTIF = "Tempat penyimpanan penuh. Kamu bisa menghapus data buku dengan menekan tombol 'Clear Data' pada halaman utama saat memilih buku.";
}
