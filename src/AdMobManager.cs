/*
 * Provides two static methods, ShowAdMob and HideAdMob, whose bodies do nothing.
 */
using UnityEngine;

public class AdMobManager
{
    public static void ShowAdMob()
    {
    }	

    public static void HideAdMob()
    {
	}
}
