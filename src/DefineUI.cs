/*
 * Static helpers that turn numbers into short display strings: star ratings, current/max HP-SP
 * pairs, a single remaining amount and damage numbers, with large values scaled to K or M.
 */
using UnityEngine;


public class DefineUI
{
    public static string Star(int i)
    {
        string retStr = string.Empty;
        // A count of zero or below never enters the loop and returns an empty string.
        for(int n = 0; n < i; n++)
        {
            retStr += "★";
        }

        return retStr;
    }

    public static string HPSPTextCal(int curr, int max)
    {
        string str = string.Empty;

        // The unit follows max: with max 2,500,000 and curr 350,000, integer division gives
        // "350K/2M"; curr 50,000 gives "50,000/2M", N0 adding group separators.
        if (max >= 1000000)
        {
            if(curr < 100000)
            {
                str = string.Format("{0:N0}/{1:N0}M", curr, max / 1000000);
            }
            else if (curr < 1000000)
            {
                str = string.Format("{0:N0}K/{1:N0}M", curr / 1000, max / 1000000);
            }
            else
            {
                str = string.Format("{0:N0}M/{1:N0}M", curr / 1000000, max / 1000000);
            }
        }
        else if (max >= 100000)
        {
            if (curr < 100000)
            {
                str = string.Format("{0:N0}/{1:N0}K", curr, max / 1000);
            }
            else
            {
                str = string.Format("{0:N0}K/{1:N0}K", curr / 1000, max / 1000);
            }
        }
        else
        {
            str = string.Format("{0:N0}/{1:N0}", curr, max);
        }

        return str;
    }

    public static string LeftHPSPTextCal(float curr)
    {
        string str = string.Empty;

        // The bounds are strict, so exactly 1,000,000 falls to the K branch and prints as
        // "1,000K".
        if (curr > 1000000.0f)
        {
            str = string.Format("{0:N0}M", curr / 1000000.0f);
        }
        else if (curr > 100000.0f)
        {
            str = string.Format("{0:N0}K", curr / 1000.0f);
        }
        else
        {
            str = string.Format("{0:N0}", curr);
        }

        return str;
    }


    public static string DamageTextCal(float damage)
    {
        string str = string.Empty;

        // Casting truncates: 12,345 becomes "12K" and 9,999.9 becomes "9999", with no separators.
        if (damage >= 1000000f)
            str = (int)(damage / 1000000f) + "M";
        else if (damage >= 10000f)
            str = (int)(damage / 1000f) + "K";
        else str = (int)damage + string.Empty;

        return str;
    }
}
