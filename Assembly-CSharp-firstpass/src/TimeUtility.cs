/*
 * Stores and reads timestamps in PlayerPrefs as the string form of DateTime.ToBinary, and migrates
 * older saves that kept each date part under its own int key. Readers take a default that comes
 * back when a key is missing or holds text that isn't a long. The install and update readers first
 * check static strings that, when non-empty, take the place of PlayerPrefs. The migration methods
 * read the legacy parts, delete those keys, then write one binary value under the new key through
 * save_date_with_key, so a second call finds nothing left to convert.
 */
using UnityEngine;
using System;

/*! \brief Provides utility functions for getting and setting time (i.e. string, TimeSpan)
 * */
public class TimeUtility {

    /// <summary>
    /// PlayerPrefs keys for the binary timestamps; the logoff key is used with a caller's prefix in
    /// front of it.
    /// </summary>
    public const string INSTALL_TIME = "install_time";
    public const string UPDATE_TIME = "update_time";
    public const string TIER_POPUP_TIME = "tier_popup_time";
    public const string LOGOFF_TIME = "logoff_time";

    // Sale 01
    public const string SALE_01_ACTIVATION_TIME = "sale_01_activation_time";
    public const string SALE_01_START_TIME = "sale_01_start_time";

    /*! \brief returns the saved DateTime from a given key
     * 
     * If this is called before things have been updated for the first
     * time, we need to check this value for the install or update date,
     * instead of using PlayerPrefs.
     * */
    public static string install_datetime_string = string.Empty;
    /// <summary>
    /// Like install_datetime_string, a non-empty value is parsed as a ToBinary long and used by
    /// get_update_datetime in place of PlayerPrefs.
    /// </summary>
    public static string update_datetime_string = string.Empty;

    /// <summary>
    /// The default is turned into its binary string and handed to PlayerPrefs as the fallback, so a
    /// missing key parses back to default_date exactly; only stored text that isn't a long reaches
    /// the final return.
    /// </summary>
    public static DateTime get_date_from_key(string key, DateTime default_date) {
        long date_bin = default_date.ToBinary();
        string date_value = PlayerPrefs.GetString(key, date_bin.ToString());
        if (long.TryParse(date_value, out date_bin))
            return DateTime.FromBinary(date_bin);
        return default_date;  // in case we somehow get here
    }

    /// <summary>
    /// An empty override string sends the lookup to PlayerPrefs under key; a non-empty one ignores
    /// key and yields default_date if it doesn't parse.
    /// </summary>
    public static DateTime get_install_datetime(string key, DateTime default_date) {
        if (install_datetime_string == string.Empty)
            return get_date_from_key(key, default_date);

        long date_bin = default_date.ToBinary();
		if (long.TryParse(install_datetime_string, out date_bin))
			return DateTime.FromBinary(date_bin);
        return default_date;
    }

    /// <summary>
    /// Same order as get_install_datetime, with update_datetime_string as the override.
    /// </summary>
    public static DateTime get_update_datetime(string key, DateTime default_date) {
        if (update_datetime_string == string.Empty)
            return get_date_from_key(key, default_date);

        long date_bin = default_date.ToBinary();
        if (long.TryParse(update_datetime_string, out date_bin))
            return DateTime.FromBinary(date_bin);
        return default_date;
    }
    
    /*! \brief given a datetime, saves the value as a string to a given key.
     * */
    public static void save_date_with_key(string key, DateTime date) {
        // ToBinary keeps the DateTimeKind with the ticks, so FromBinary in the readers gives back
        // a local or UTC value of the kind that was saved.
        PlayerPrefs.SetString(key, date.ToBinary().ToString());
    }
    
    /// <summary>
    /// Legacy logoff saves kept month, day, hour and minute but no year, so the time is rebuilt in
    /// the current year with the current second; any missing part other than the month falls back
    /// to the same part of now. If the parts don't form a valid date this year, the DateTime
    /// constructor throws before any key is deleted.
    /// </summary>
    public static void update_legacy_logoff_timestamp(string prefix) {
        if (PlayerPrefs.HasKey(prefix + "logoff_month")) {
            
            DateTime logoff_time = new DateTime(DateTime.Now.Year,
                                            PlayerPrefs.GetInt(prefix + "logoff_month", DateTime.Now.Month),
                                            PlayerPrefs.GetInt(prefix + "logoff_day", DateTime.Now.Day),
                                            PlayerPrefs.GetInt(prefix + "logoff_hour", DateTime.Now.Hour),
                                            PlayerPrefs.GetInt(prefix + "logoff_minute", DateTime.Now.Minute),
                                            DateTime.Now.Second);

            // Removing the legacy keys means a later call finds no prefix + logoff_month and does
            // nothing.
            PlayerPrefs.DeleteKey(prefix + "logoff_month"); 
            PlayerPrefs.DeleteKey(prefix + "logoff_day");
            PlayerPrefs.DeleteKey(prefix + "logoff_hour");
            PlayerPrefs.DeleteKey(prefix + "logoff_minute");
            
            // A rebuilt time later than now, compared by month, then day, then hour, then minute,
            // can't be from this year. Example: now is 5 January and the save says 30 December;
            // month 12 > 1, so the value becomes 30 December of last year. An equal minute counts
            // as not later.
            bool ran_over_year = false;
            if (logoff_time.Month > DateTime.Now.Month)
                ran_over_year = true;
            else if (logoff_time.Month == DateTime.Now.Month) {
                if (logoff_time.Day > DateTime.Now.Day)
                    ran_over_year = true;
                else if (logoff_time.Day == DateTime.Now.Day) {
                    if (logoff_time.Hour > DateTime.Now.Hour)
                        ran_over_year = true;
                    else if (logoff_time.Hour == DateTime.Now.Hour) {
                        if (logoff_time.Minute > DateTime.Now.Minute)
                            ran_over_year = true;
                    }
                }
            }
            
            if (ran_over_year)
                logoff_time = logoff_time.AddYears(-1);
            // Written under the caller's prefix plus logoff_time, in the binary form the readers
            // expect.
            save_date_with_key(prefix + LOGOFF_TIME, logoff_time);
        }
    }

    /*! \brief sets the install time
     * 
     * */
    public static void Set_Install_Time() {
        // Overwrites any stored install time with the current local time.
        save_date_with_key(INSTALL_TIME, System.DateTime.Now);
    }

    /*! \brief sets the install time if nothing exists already
     * 
     * */
    public static void Set_Install_Time_If_None_Exists() {
        // Keeps an existing install time, including one written by update_legacy_timestamps.
        if(!PlayerPrefs.HasKey(INSTALL_TIME))
            save_date_with_key(INSTALL_TIME, System.DateTime.Now);
    }

    /*! \brief sets the update time
     * 
     * */
    public static void Set_Update_Time() {
        save_date_with_key(UPDATE_TIME, System.DateTime.Now);
    }

    /*! \brief handles all the converting from old date/timestamps
    * */
    public static void update_legacy_timestamps()
    {
        // updates the install date data
        if (PlayerPrefs.HasKey("install_year"))
        {
            // A missing month or day falls back to today's, and the time of day is midnight; parts
            // that don't form a valid date make the constructor throw before any key is deleted.
            DateTime install_date = new DateTime(PlayerPrefs.GetInt("install_year", DateTime.Now.Year),
                                                PlayerPrefs.GetInt("install_month", DateTime.Now.Month),
                                                PlayerPrefs.GetInt("install_day", DateTime.Now.Day));
            PlayerPrefs.DeleteKey("install_year");
            PlayerPrefs.DeleteKey("install_month");
            PlayerPrefs.DeleteKey("install_day");
            
            // Overwrites any value already under the new key; the same holds for every conversion
            // in this method.
            save_date_with_key(INSTALL_TIME, install_date);
        }
        
        // tier popup data
        if (PlayerPrefs.HasKey("tier_popup_year"))
        {
            // Missing parts give 1 January 1970, but the time of day is always taken from now.
            DateTime tier_popup_date = new DateTime(PlayerPrefs.GetInt("tier_popup_year", 1970),
                                                PlayerPrefs.GetInt("tier_popup_month", 1),
                                                PlayerPrefs.GetInt("tier_popup_day", 1),
                                                DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

            PlayerPrefs.DeleteKey("tier_popup_year");
            PlayerPrefs.DeleteKey("tier_popup_month");
            PlayerPrefs.DeleteKey("tier_popup_day");
            
            save_date_with_key(TIER_POPUP_TIME, tier_popup_date);
        }
        
        // Each missing part falls back to the same part of DateTime.MaxValue, so a save holding
        // only the year gives 31 December of that year at 23:59:59.
        if(PlayerPrefs.HasKey("sale_01_activation_year")) {
            DateTime activation_time = new DateTime(PlayerPrefs.GetInt("sale_01_activation_year", DateTime.MaxValue.Year),
													PlayerPrefs.GetInt("sale_01_activation_month", DateTime.MaxValue.Month),
													PlayerPrefs.GetInt("sale_01_activation_day", DateTime.MaxValue.Day),
													PlayerPrefs.GetInt("sale_01_activation_hour", DateTime.MaxValue.Hour),
													PlayerPrefs.GetInt("sale_01_activation_minute", DateTime.MaxValue.Minute),
													PlayerPrefs.GetInt("sale_01_activation_second", DateTime.MaxValue.Second));

            PlayerPrefs.DeleteKey("sale_01_activation_year");
            PlayerPrefs.DeleteKey("sale_01_activation_month");
            PlayerPrefs.DeleteKey("sale_01_activation_day");
            PlayerPrefs.DeleteKey("sale_01_activation_hour");
            PlayerPrefs.DeleteKey("sale_01_activation_minute");
            PlayerPrefs.DeleteKey("sale_01_activation_second");
            
            save_date_with_key(SALE_01_ACTIVATION_TIME, activation_time);
        }
        
        // Same conversion as the activation time, applied to the sale start keys.
        if(PlayerPrefs.HasKey("sale_01_start_year")) {
            DateTime start_time = new DateTime(PlayerPrefs.GetInt("sale_01_start_year", DateTime.MaxValue.Year),
									PlayerPrefs.GetInt("sale_01_start_month", DateTime.MaxValue.Month),
									PlayerPrefs.GetInt("sale_01_start_day", DateTime.MaxValue.Day),
									PlayerPrefs.GetInt("sale_01_start_hour", DateTime.MaxValue.Hour),
									PlayerPrefs.GetInt("sale_01_start_minute", DateTime.MaxValue.Minute),
									PlayerPrefs.GetInt("sale_01_start_second", DateTime.MaxValue.Second));

            PlayerPrefs.DeleteKey("sale_01_start_year");
            PlayerPrefs.DeleteKey("sale_01_start_month");
            PlayerPrefs.DeleteKey("sale_01_start_day");
            PlayerPrefs.DeleteKey("sale_01_start_hour");
            PlayerPrefs.DeleteKey("sale_01_start_minute");
            PlayerPrefs.DeleteKey("sale_01_start_second");
            
            save_date_with_key(SALE_01_START_TIME, start_time);
        }
    }
}
