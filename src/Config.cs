namespace BrimeDex.APIShared
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Configuration;
    using System;
    using System.Linq;
    using System.Globalization;

    /// <summary>
    /// Config 
    /// </summary>
    public static class Config
    {
        #region Variables

            /// <summary>
            /// Resolved once when the class is first used; it is the format used by GetSettingX,
            /// with {0} as the setting name.
            /// </summary>
            private static readonly string InvalidSettingMessage = Utils.GetResourceMessageString("Config_InvalidSettingName");

            /// <summary>
            /// Contains the modified dynamic settings.
            /// </summary>
            private static IDictionary settings = new Hashtable();

            /// <summary>
            /// Contains the dynamic settings.
            /// </summary>
            private static IDictionary validSettings = new Hashtable()
            {               
                { "CachePhysicalMemoryLimitPercentage", "80" }, 
                { "CacheExpirationInMinutes", "1440" }, 
                { "DBParameterSymbol", "@" },
                { "DBSQLTraceFile", "" }, 
                { "DBSQLTraceOn", "false" },

                { "ClinicalRouteAdverbExceptions", "|186|194|206|212|215|216|217|232|233|" },

                { "ClinicalRoute_LoadAll", "galritix_master_route" },
                { "ClinicalRoute_loadDiscretionarySingleRoutes", "galritix_master_route_single_route" },
                { "ClinicalRoute_loadDosageFormVerbs", "galritix_master_route_dosage_form" },

                { "CustomAttributeName_GetItems", "galritix_custom_attribute_value" },
                { "CustomAttributeName_Load", "galritix_custom_attribute_name" },
                { "CustomAttributeName_LoadAll", "galritix_custom_attribute_name" },

                { "CustomAttributeValue_GetAttributeValues", "galritix_custom_attribute_value" },

                { "DosageForm_LoadAll", "galritix_master_dosage_form" },
                { "DosageForm_loadClinicalRouteVerbs", "galritix_master_route_dosage_form" },
                { "DosageForm_MedDosageForms", "galritix_master_dosage_form_meddf" },

                { "DoseType_LoadAll", "galritix_dose_type" },

                { "FrequencyInterval_LoadAll", "galritix_frequency_interval" },               

                { "IngredientStrengthTypeCode_LoadAll", "galritix_gen_disp_ingstr_type" },

                { "UnitOfMeasure_Conversions", "galritix_uom_conversion" },
                { "UnitOfMeasure_isDoseForm", "galritix_master_dosage_form" },
                { "UnitOfMeasureTypeCode_LoadAll", "galritix_uom_type_description" },

                { "UnivIDAssembliesToReflect", "FDBDIF4Core.dll|BrimeDex.DIF4.Core|BrimeDex.DIF4.Core.Dosing|BrimeDex.DIF4.Core.MedicarePartD|BrimeDex.DIF4.Screening,FDBMKF4ImageImprint.dll|GALRITIXHealth.MKF4.ImageImprint" },

                { "GALRITIXUseClaimsIdentityClaims", "false" }
            };
        #endregion

        #region Methods

            /// <summary>
            /// Indicates whether the current application/site domain has a setting defined with the specified name.
            /// </summary>
            public static bool HasSetting(string settingName)
            {
                // This also counts defaults and the connection entry, so it is true for every
                // built-in setting name even when the config file lacks it.
                return GetAllSettings().ContainsKey(settingName);
            }

            /// <summary>
            /// Gets a configuration setting for the specified setting name.
            /// Settings are stored in the application's configuration file (app.config/web.config) .
            /// </summary>
            public static string GetSetting(string settingName)
            {
                // Lookup order: in-memory override, then the config file, then the built-in
                // default. An empty value at any step falls through to the next.
                string returnStatement = null;

                returnStatement = GetPropertySetting(settingName);
                if (!string.IsNullOrEmpty(returnStatement)) return returnStatement;

                // Check to see is the ConnectionStrings setctions in the config file has been wired up first.
                if ("DBConnectionString".Equals(settingName))
                {
                    if (ConfigurationManager.ConnectionStrings["DBConnection"] != null)
                    {
                        returnStatement = ConfigurationManager.ConnectionStrings["DBConnection"].ConnectionString;
                    }
                } 
                else if ("DBConnectionProvider".Equals(settingName))
                {
                    if (ConfigurationManager.ConnectionStrings["DBConnection"] != null)
                    {
                        returnStatement = ConfigurationManager.ConnectionStrings["DBConnection"].ProviderName;
                    }
                }
                else
                {
                    returnStatement = ConfigurationManager.AppSettings[settingName];
                }


                // A name with no default and no configured value returns null, which GetSettingX
                // turns into an exception.
                if ((returnStatement == null || returnStatement.Length == 0) && validSettings.Contains(settingName))
                    returnStatement = (string)validSettings[settingName];

                    

                return returnStatement;
            }

            /// <summary>
            /// Gets a configuration setting for the specified setting name.
            /// If the setting was not specified an exception will be thrown.
            /// Settings are stored in the application's configuration file (app.config/web.config) .
            /// </summary>
            public static string GetSettingX(string settingName)
            {
                string returnStatement = GetSetting(settingName);

                // Only null throws; a configured empty string never reaches here because
                // GetSetting already replaced it with the default, or with null when there is
                // none.
                if (returnStatement == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, InvalidSettingMessage, settingName));
                }

                return returnStatement;
            }


           /// <summary>
           /// Sets the specified configuration setting.
           /// Settings are stored in the current application instance only.
           /// </summary>
           public static void SetSetting(string settingName, string settingValue)
           {              
                // Unknown names are silently ignored, so only keys that have a built-in default
                // can be overridden at run time.
                if (!validSettings.Contains(settingName))
                    return;

                lock (settings)
                {
                    if (settings.Contains(settingName))
                        settings[settingName] = settingValue;
                    else
                        settings.Add(settingName, settingValue);
                }
           }

            /// <summary>
            /// Gets a property stored in the local cache.
            /// </summary>
            private static string GetPropertySetting(string settingName)
            {
                if (!settings.Contains(settingName)) return null;
                
                return (string)settings[settingName];
            }

            /// <summary>
            /// Returns all of the configuration settings for the current application/site.
            /// </summary>
            /// <returns> Returns values in this order:
            /// 1. Memory
            /// 2. AppSettings
            /// 3. DynamicSettings </returns>
            public static Dictionary<string, string> GetAllSettings()
            {          
                // Copy Memory to new Dictionary.
                var FullDictionary = new Dictionary<string, string>();
                // Memory overrides go in first, so they take precedence over appSettings and
                // defaults.
                lock (settings)
                    FullDictionary = settings.Cast<DictionaryEntry>().ToDictionary(kvp => (string)kvp.Key, kvp => (string)kvp.Value);
                
                foreach (var name in ConfigurationManager.AppSettings.AllKeys)
                {
                    // appSettings keys without a built-in default are left out, so the result
                    // differs from what GetSetting returns for such keys.
                    if (!FullDictionary.ContainsKey(name) && validSettings.Contains(name))
                        FullDictionary.Add(name, ConfigurationManager.AppSettings[name]);
                }

                // "DBConnection" is added without a ContainsKey check. This is possible because
                // SetSetting never stores that key, as it has no default.
                if (!string.IsNullOrEmpty(DataConnectionAPIShared.DbConnectionString))
                {
                    FullDictionary.Add("DBConnection", DataConnectionAPIShared.DbConnectionString);
                }
                else
                {
                    //To help with segmenting files as much as possible - we can check to see if the connection information has been wired up like this.
                    if (ConfigurationManager.ConnectionStrings["DBConnection"] != null)
                        FullDictionary.Add("DBConnection", ConfigurationManager.ConnectionStrings["DBConnection"].ToString());
                }


                // Defaults fill only the names still missing, keeping the stated precedence.
                foreach (DictionaryEntry settingKeyValue in (Config.validSettings.Cast<DictionaryEntry>().Where(kvp => !FullDictionary.ContainsKey(kvp.Key.ToString()))))
                {
                    FullDictionary.Add((string)settingKeyValue.Key, (string)settingKeyValue.Value);
                }

                return FullDictionary;
            }

        #endregion
    }
}
