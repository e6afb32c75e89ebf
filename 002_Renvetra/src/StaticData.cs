/*
 * Holds shared run state in static fields, which keep their values across scene loads until the
 * app restarts. It also has one helper that formats a count of seconds as clock text.
 */
using UnityEngine;

public static class StaticData
{
    public static string SELECTED_BOOK_ID;
    public static bool IS_CLEAR_LOG = false;
    public static bool GO_TUTORIAL = false;
    public static int BONUS_BINDING;
    /// <summary>
    /// Starts at -1, which lies outside the index range of Constant.UI_THEME.
    /// </summary>
    public static int UI_THEME = -1;

    /// <summary>
    /// Takes a non-negative count of seconds and pads each part to two digits, dropping the hour
    /// part when it is 0. 3725 gives hour 1, min 2, sec 5 and so "01:02:05". 59 gives "00:59".
    /// Hours of 100 or more print every digit.
    /// </summary>
    public static string ConverToHHMMSS(int time)
    {
        string returnString = string.Empty;
        int hour = time / 3600;
        int min = (time - ((hour * 3600))) / 60;
        int sec = time - ((hour * 3600)) - (min * 60);
        if (hour > 0)
        {
            if (hour < 10)
            {
                returnString += "0";
            }
            returnString += hour + ":";
        }
        if (min == 0)
        {
            returnString += "00:";
        }
        else
        {
            if (min < 10)
            {
                returnString += "0";
            }
            returnString += min + ":";
        }
        if (sec == 0)
        {
            returnString += "00";
        }
        else
        {
            if (sec < 10)
            {
                returnString += "0";
            }
            returnString += sec;
        }

        return returnString;
    }

    public static int FINISHED_CHAPTER = 1; //Initial chapter will be one
    public static bool GET_REWARD = false;  //Check the flag when done chapter
    public static int CHAPTER_REWARD = 1;   //Variable to get from server
    public static int QUESTION_REWARD = 0;  //Variable to get from server
    public static string PLAYER_ID = "dummy4"; //Current player name
    public static string FINISHED_BOOK_TITLE = string.Empty;

    public static bool SHOW_IAP_OFFER = false;
}
