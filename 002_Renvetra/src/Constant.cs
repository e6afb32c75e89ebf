/*
 * Gathers the game's fixed values in one class: storage keys, asset folder names, timings,
 * character expression names, script command words and the VFX and UI theme name lists, all read
 * elsewhere by name. AudioManager, for one, reads BGM_SETTING and SFX_SETTING from local storage.
 * Most members are const, so their values are built into each place that uses them. The three
 * arrays are static readonly instead, because C# allows no const arrays. UnityEngine is imported
 * only for the Transform type.
 */
using UnityEngine;

public class Constant
{
    #region GAME
    public const string TOPAZ_SSO_LINK = "com.examplestudio.storyapp://oauth2redirect";

    //Store Account
    public const string TOPAZ_GAME_ID = "YOUR_TOPAZ_GAME_ID";
    public const string TOPAZ_KEY = "YOUR_TOPAZ_KEY";

    //Analytics Account
    public const string TOPAZ_ANALYTICS_ID = "YOUR_TOPAZ_ANALYTICS_ID";
    public const string TOPAZ_ANALYTICS_KEY = "YOUR_TOPAZ_ANALYTICS_KEY";

    public const string ANDROID_STORE_ID = "";
    public const string IOS_STORE_ID = "";

    public const string CONTACT_US = "mailto:support@studio.example";
    public const string POLICY = "https://policy.studio.example/privacypolicy.htm";
    public const string INITIAL_BOOK = "book5c49a3fb23d70566979531";

    /// <summary>
    /// A const of a reference type such as Transform can only be null in C#, so this is a named
    /// null and nothing more.
    /// </summary>
    public const Transform EMPTY_TRANSFORM = null;
    public const int MIN_CACHE = 3; //Min image to cache
    public const int MAX_LOG = 40; //Max number of log before delete oldest
    public const int MAX_ENERGY = 2;
    public const int SKIP_LOGIN_DELAY = 7; //Seconds to wait before auto login
    public const float WRITING_SPEED = 0f; //nb charater per sec
    public const float PUNCTUATION_PAUSE = 0f;
   
    public const float DIALOG_OUT_ANIM_SPEED = 0.3f; //Use to facilite smooth transition softly

    /// <summary>
    /// These floats carry no unit in this class; whether each is seconds, a speed or a factor is
    /// set by the code that reads it.
    /// </summary>
    public const float CAMERA_SPEED = 0.5f;
    public const float DESC_SCREEN_TIME = 3f;
    public const float ENERGY_TIMER = 180f;
    public const float CALL_RESPOND = 1f;
    public const float MIN_TAP_CHAT = 0.3f;
    public const float SURVEY_DELAY = 10f;
    public const float WAIT_TABLE = 0.2f;
    public const float BG_MOVEMENT = 0.5f;

    //Local storage refrence id
    public const string SAVE_LOCAL_BATCH = "ds_batchdata";
    public const string SAVE_IAP_BATCH = "ds_iapbatch";
    public const string SAVE_FAIL_BATCH = "ds_failiap";
    public const string PARENT_PATH = "GameAssets";

    //Asset directories
    public const string CHARACTER_PATH = "Characters";
    public const string BACKGROUND_PATH = "Background";
    public const string BOOK_ICON_PATH = "Cover/thumb";
    public const string BOOK_BANNER_PATH = "Cover/banner";
    public const string BOOK_COVER_PATH = "Cover/cover";
    public const string CG_ICON_PATH = "Album";
    public const string ICON_PATH = "Icon";
    public const string BGM_PATH = "BGM";
    public const string SFX_PATH = "SFX";
	public const string FULL_IMAGE_PATH = "Full Image Choice";
	public const string IMAGE_PATH = "Image Choice";
    public const string FEEDBACK_ICON_PATH = "Feedback Icon";
    public const string FEATURED_PATH = "Featured";

    //Local storage ID
    public const string BOOK_ID_KEY = "key";
    public const string CG_IDS_KEY = "cg";
    public const string GUEST_ID = "gu_id";
    public const string USER_MAIL = "u_mail";
    public const string SECRET_KEY = "u_sec_key";
    public const string FLAG_BINDED = "fl_bind";
    public const string CURRENT_VERSION = "v_ver";
    public const string VARIABLE_DATA = "var_";
    public const string LOG_DATA = "log_";
    /// <summary>
    /// AudioManager.Start reads this with a default of 0, so a player with nothing saved starts
    /// with music on. MuteBGM and UnmuteBGM write it.
    /// </summary>
    public const string BGM_SETTING = "bgm_setting"; // 0 is ON, 1 is OFF
    /// <summary>
    /// Read and written the same way as BGM_SETTING, by Start, MuteSFX and UnmuteSFX.
    /// </summary>
    public const string SFX_SETTING = "sfx_setting"; // 0 is ON, 1 is OFF
    public const string NOTIF_SETTING = "notif_setting"; // 0 is ON , 1 is OFF
    public const string ENERGY_HISTORY = "eny_hist"; //for calculating energy
    public const string DAILY_LOGIN = "d_login"; //flag for check daily login
    public const string HAS_PLAY_ONCE = "has_play"; //mainly for showing tutorial to new player only
    public const string GOOGLE_SURVEY_NOTIF = "g_survey"; //survey flag notif
    public const string HAS_CLICK_GOOGLE_SURVEY = "g_clicked"; //mean player has click google survey
    public const string START_CH = "start_"; //For custom reporting user played
    public const string SESSION_CH = "sess_"; //For custom reporting user played
    public const string NEWS_LOG = "nlog_"; //For read log news chapter
    public const string SKIP_LOGIN = "skip_login"; //To Skip login
    public const string SKIP_START = "skip_start"; //To Skip Start Screen
    public const string TOTAL_ADS = "ttl_ads"; //To Check max ads
    public const string TAP_SHOP = "tap_shop"; //To check when player tap on shop from main menu (for analytic)
    public const string DENY_PERMISSION = "deny_prmssion"; //to check there is no permission from android
    public const string D0_STARTDAY = "d0_sday"; //Start day of d0
    public const string D0_SESSION = "d0_session"; //Array of session start and end of d0
    public const string D0_HAS_SEND = "d0_has_send"; //Has send or not


    /// <summary>
    /// Eyes and mouth each have a prefix form and a suffix form with the hyphen on opposite sides,
    /// so "eyes-" and "-eyes" are different strings and cannot stand in for each other.
    /// </summary>
    public const string EXPRESSION_EYES_PREFIX = "eyes-";
    public const string EXPRESSION_MOUTH_PREFIX = "mouth-";

    public const string EXPRESSION_EYES_SUFFIX = "-eyes";
    public const string EXPRESSION_MOUTH_SUFFIX = "-mouth";
    public const string EXPRESSION_IDLE_SUFFIX = "-idle";
    public const string EXPRESSION_ANIM_SUFFIX = "-anim";

    //Expressions
    public const string EXPRESSION_DEFAULT = "default";
    public const string EXPRESSION_HAPPY = "happy";
    public const string EXPRESSION_ANGRY = "angry";
    public const string EXPRESSION_SAD = "sad";
    public const string EXPRESSION_SHY = "shy";
    public const string EXPRESSION_SURPRISED = "surprised";
    public const string EXPRESSION_THINKING = "thinking";
    public const string EXPRESSION_WORRIED = "worried";
    public const string EXPRESSION_ANNOYED = "annoyed";
    public const string EXPRESSION_TEASING = "teasing";
    public const string EXPRESSION_CONFIDENT = "confident";
    public const string EXPRESSION_LAUGH = "laugh";
    public const string EXPRESSION_CUSTOM1 = "custom1";
    public const string EXPRESSION_CUSTOM2 = "custom2";
    public const string EXPRESSION_CUSTOM3 = "custom3";

    //Command in excel
    public const string SAY_COMMAND = "Say";
    public const string SET_CHARA_COMMAND = "SetCharacter";
    public const string CHANGE_BG_COMMAND = "ChangeBG";
    public const string MOVE_BG_COMMAND = "MoveBG";
    public const string CHOICE_COMMAND = "Choice";
    public const string JUMP_COMMAND = "Jump";
    public const string FADE_COMMAND = "Fade";
    public const string SFX_COMMAND = "PlaySFX";
    public const string BGM_COMMAND = "PlayBGM";
    public const string CHOICE_DESC_COMMAND = "ChoiceDesc";
    public const string SET_VARIABLE_COMMAND = "SetVariable";
    public const string HIDE_BOX_COMMAND = "HideAllBox";
    public const string USER_INPUT_COMMAND = "UserInput";
    public const string IF_COMMAND = "If";
    public const string ELSE_COMMAND = "Else";
    public const string END_COMMAND = "End";
    public const string IMAGE_CHOICE_COMMAND = "ImageChoice";
    public const string SHAKE_CAMERA_COMMAND = "ShakeCamera";
    public const string VIBRATE_PHONE_COMMAND = "VibratePhone";

    public const string START_CHAT_COMMAND = "StartChat";
    public const string END_CHAT_COMMAND = "EndChat";
    public const string SAY_CHAT_COMMAND = "SayChat";
    public const string CHOICE_CHAT_COMMAND = "ChatChoice";

    public const string SAY_VIDEO_COMMAND = "SayVideoCall";
    public const string SET_AVATAR_COMMAND = "SetAvatar";
    public const string SET_PHONE_BG_COMMAND = "SetPhoneBG";
    public const string SET_VIDEO_CALLER_COMMAND = "SetVideoCaller";
    public const string SHOW_FEEDBACK = "ShowFeedback";

    public const string START_VID_CALL_COMMAND = "StartVideoCall";
    public const string END_VID_CALL_COMMAND = "EndVideoCall";
    public const string CHOICE_VIDEO_COMMAND = "ChoiceVideo";
    public const string SHOW_CALLER = "ShowCaller";
    public const string FADE_VIDEO_CALL = "FadeVideoCall";
	public const string FULL_IMAGE_CHOICE = "FullImageChoice";

    public const string STOP_BGM = "StopBGM";
    public const string WAIT = "Wait";
    public const string PLAY_AMBIENCE = "PlayAmbience";
    public const string STOP_AMBIENCE = "StopAmbience";
    public const string PLAY_VFX = "PlayVFX";
    public const string STOP_VFX = "StopVFX";
    public const string PLAY_EVENT_VFX = "PlayEventVFX";

    //VFX
    public static readonly string[] VFX_BG_TYPE = {
        //Background
        "Sunny Day",
        "Film Grain",
        "Mist",
        "Rain",
        "Snow",
        "Heavy Rain",
        "Fire",
        "Dying",
        "Sakura",
        "Fireworks",
        "Drizzle"
    };

    /// <summary>
    /// For this array and the other two static readonly arrays, only the field is fixed; any entry
    /// can still be replaced at runtime, and the position of each name gives its index.
    /// </summary>
    public static readonly string[] VFX_EVENT_TYPE = {
        //Event
        "Camera Blitz",
        "Slash",
        "Blood Splatter",
        "Fire Burst",
        "Water Splash"
    };

    //UI Theme
    public static readonly string[] UI_THEME = {
        "Default",
        "Horror"
    };

    /// <summary>
    /// CG has the same text as CG_IDS_KEY, so the two cannot be told apart by value.
    /// </summary>
    public const string LEFT = "left";
    public const string RIGHT = "right";
    public const string NARRATION = "narration";
    public const string CALLER = "caller";
    public const string RECEIVER = "receiver";
    public const string CG = "cg";

    //Dialog box type
    public const string BOX_BLUE = "Blue";
    public const string BOX_RED = "Red";
    public const string BOX_ORANGE = "Orange";
    public const string BOX_GREEN = "Green";
    public const string BOX_GREY = "Grey";

    #endregion
    //Reward Criteria
    public const string FIRST_TIME = "First_Time";
    public const string ENERGY_PER_DAY = "Energy_Per_Day";

    //Category
    public const string PREMIUM_CHOICE = "Premium Choice";
    /// <summary>
    /// This is the same text that EnumList.NewsType.Survey.ToString() gives, although the two are
    /// unrelated members.
    /// </summary>
    public const string SURVEY = "Survey";
}
