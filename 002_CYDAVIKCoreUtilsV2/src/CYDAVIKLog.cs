using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using Debug = UnityEngine.Debug;
using LogType = UnityEngine.LogType;
using UnityEngine;

namespace CYDAVIK.Core.Utils.V2
{
    public static class CYDAVIKLog
    {
        #region Vars

        // Info about the logger states
        private static Dictionary<CYDAVIKLogCategory, CYDAVIKLogState> LogStates = new Dictionary<CYDAVIKLogCategory, CYDAVIKLogState>();
        private static CYDAVIKLogState defaultLogState = new CYDAVIKLogState(true);

        // Keeping track of classes
        static StackTrace stackTrace;
        static StackFrame stackFrame;
        static string declaringType;
        private static List<string> classesOn = new List<string>();
        private static List<string> classesOff = new List<string>();

        // If we don't know a class, are we turn logs for that class on by default?
        private static bool unknownClassesOn = false;

        // When you want to use tags or avoid using them
        private static bool useTags = false;

        // When you want to show logs if class AND category are on
        // Default logic is show if class OR category are on
        private static bool requireClassANDCategory = false;

        static Dictionary<string, CYDAVIKLogCategory> _registeredCategories = new Dictionary<string, CYDAVIKLogCategory>();
        static CYDAVIKLogCategory _recentRegisteredCategory;
        static CYDAVIKLogConfigJson loadedConfig;
        static List<CYDAVIKLogConfigFormat> _configFormats = new List<CYDAVIKLogConfigFormat>();
        static bool configLoaded = false;

        #endregion

        // START: Basic Log Function Calls Start Here

        // Log Output Functions
        public static void Log(string str) { if (Debug.isDebugBuild) WriteLog(LogType.Log, BaseLogConfig.DEFAULT, str); }
        public static void Log(CYDAVIKLogCategory lc, string str) { if (Debug.isDebugBuild) WriteLog(LogType.Log, lc, str); }
        public static void LogFormat(string str, params object[] args) { if (Debug.isDebugBuild) WriteLog(LogType.Log, BaseLogConfig.DEFAULT, str, args); }

        // Log Warning Functions
        public static void LogWarning(string str) { if (Debug.isDebugBuild) WriteLog(LogType.Warning, BaseLogConfig.DEFAULT, str); }
        public static void LogWarning(CYDAVIKLogCategory lc, string str) { if (Debug.isDebugBuild) WriteLog(LogType.Warning, lc, str); }
        public static void LogWarningFormat(string str, params object[] args) { if (Debug.isDebugBuild) WriteLog(LogType.Warning, BaseLogConfig.DEFAULT, str, args); }
        public static void LogWarningFormat(CYDAVIKLogCategory lc, string str, params object[] args) { if (Debug.isDebugBuild) WriteLog(LogType.Warning, lc, str, args); }

        // Log Error Functions
        public static void LogError(string str) { if (Debug.isDebugBuild) WriteLog(LogType.Error, BaseLogConfig.DEFAULT, str); }
        public static void LogError(CYDAVIKLogCategory lc, string str) { if (Debug.isDebugBuild) WriteLog(LogType.Error, lc, str); }
        public static void LogErrorFormat(string str, params object[] args) { if (Debug.isDebugBuild) WriteLog(LogType.Error, BaseLogConfig.DEFAULT, str, args); }

        // Runs log only passes the ShowLog check
        static void WriteLog(LogType lt, CYDAVIKLogCategory lc, string str)
        {
            if (ShowLog(lc))
            {
                // The DEFAULT category is never given a tag, even when tags are on, so plain Log
                // calls stay untagged.
                if (!useTags || lc.tag == BaseLogConfig.DEFAULT.tag) Debug.unityLogger.Log(lt, FormattedMessage(lc, str));
                else Debug.unityLogger.Log(lt, lc.tag, FormattedMessage(lc, str));
            }
        }
        
        // Runs log only passes the ShowLog check
        static void WriteLog(LogType lt, CYDAVIKLogCategory lc, string str, params object[] args)
        {
            if (ShowLog(lc))
            {
                // Formatting happens only after the show check, so hidden logs skip the
                // string.Format cost.
                if (!useTags || lc.tag == BaseLogConfig.DEFAULT.tag) Debug.unityLogger.Log(lt, FormattedMessage(lc, string.Format(str, args)));
                else Debug.unityLogger.Log(lt, lc.tag, FormattedMessage(lc, string.Format(str, args)));
            }
        }

        // END: Basic Log Function Calls End Here



        // START: Category Functions Start Here

        // Turns logging on for the specific category, will be registered if it does not exist yet
        public static void CategoryLogsOn(CYDAVIKLogCategory lc)
        {
            if (Debug.isDebugBuild)
            {
                RegisterCategory(lc);
                LogStates[lc].isOn = true;
            }
        }

        // Turns logging off for the specific category, will be registered if it does not exist yet
        public static void CategoryLogsOff(CYDAVIKLogCategory lc)
        {
            if (Debug.isDebugBuild)
            {
                RegisterCategory(lc);
                LogStates[lc].isOn = false;
            }
        }

        // Turns logging on for all registered categories
        public static void AllCategoryLogsOn()
        {
            if (Debug.isDebugBuild)
            {
                foreach (KeyValuePair<CYDAVIKLogCategory, CYDAVIKLogState> kvp in LogStates) kvp.Value.isOn = true;
                // The default state also changes so categories registered later follow this
                // setting.
                defaultLogState.isOn = true;
            }
        }

        // Turns logging off for all registered categories
        public static void AllCategoryLogsOff()
        {
            if (Debug.isDebugBuild)
            {
                // Warns first, so this warning shows even though logging is then turned off.
                CyteToWarning("All Log Categories have been turned off");
                foreach (KeyValuePair<CYDAVIKLogCategory, CYDAVIKLogState> kvp in LogStates) kvp.Value.isOn = false;
                defaultLogState.isOn = false;
            }
        }

        // Sets the logging format for a specified category
        public static void FormatCategoryLogs(CYDAVIKLogCategory lc, CYDAVIKLogFormat lf)
        {
            if (Debug.isDebugBuild)
            {
                RegisterCategory(lc);
                LogStates[lc].format = lf;
            }
        }

        // END: Category Functions End Here



        // START: Class Functions Start Here

        // Turns logging on for the specific class
        // You should use nameof(YourClass) for the argument
        public static void ClassLogsOn(string cn)
        {
            if (Debug.isDebugBuild)
            {
                // Only warns; a null or empty name is still added to the list.
                if (string.IsNullOrEmpty(cn)) CyteToWarning("ClassLogsOn() input invalid");
                if (!classesOn.Contains(cn)) classesOn.Add(cn);
                if (classesOff.Contains(cn)) classesOff.Remove(cn);
            }
        }

        // Turns logging for all classes on, it will also show any logs from unknown classes
        public static void AllClassLogsOn()
        {
            if (Debug.isDebugBuild)
            {
                // Classes turned on one by one stay in classesOn, but with unknowns on and
                // classesOff empty the fast path lets everything through anyway.
                classesOff.Clear();
                unknownClassesOn = true;
            }
        }

        // Turns logging for all classes off, it will also hide any logs from unknown classes
        public static void AllClassLogsOff()
        {
            if (Debug.isDebugBuild)
            {
                // classesOff is kept, though with unknowns off and classesOn empty nothing passes
                // by class.
                classesOn.Clear();
                unknownClassesOn = false;
            }
        }

        // END: Class Functions End Here




        // START: Misc Functions Start Here

        public static void ShowIfClassANDCategory() { if (Debug.isDebugBuild) requireClassANDCategory = true; }
        public static void ShowIfClassORCategory() { if (Debug.isDebugBuild) requireClassANDCategory = false; }

        // END: Misc Functions End Here



        // START: Private Functions Start Here

        // Whether or not the log should be shown
        // Based on a combination of class and category settings
        static bool ShowLog(CYDAVIKLogCategory lc)
        {
            if (requireClassANDCategory)
            {
                if (ShowLogByCategory(lc) && ShowLogByClass()) return true;
            }
            else
            {
                // In OR mode a category that is on shows its logs whatever the class settings, and
                // the reverse also holds.
                if (ShowLogByCategory(lc) || ShowLogByClass()) return true;
            }
            
            return false;
        }

        // Whether or not a log should be shown based on a specific category
        static bool ShowLogByCategory(CYDAVIKLogCategory lc)
        {
            RegisterCategory(lc);
            return LogStates[lc].isOn;
        }

        // Registers a category if it is not already registered
        static void RegisterCategory(CYDAVIKLogCategory lc)
        {
            // New categories take the current default state, so a category first seen after
            // AllCategoryLogsOff starts off.
            if (!LogStates.ContainsKey(lc)) LogStates.Add(lc, new CYDAVIKLogState(defaultLogState.isOn));
        }

        // Whether or not a log should be shown based on a specific class
        static bool ShowLogByClass()
        {
            // Fast paths skip the costly stack walk. With no class turned on and unknowns off,
            // nothing can pass, and with unknowns on and nothing turned off, everything passes.
            if (!unknownClassesOn && classesOn.Count == 0) return false;
            else if (unknownClassesOn && classesOff.Count == 0) return true;

            stackTrace = new System.Diagnostics.StackTrace();
            // Index 4 assumes a fixed call depth: ShowLogByClass, ShowLog, WriteLog, the public
            // Log method, then the caller. Adding or removing a wrapper in that chain makes the
            // check read the wrong class.
            stackFrame = stackTrace.GetFrame(4);
            // Both the full type name from Type.ToString() and the short type name are compared,
            // so nameof(YourClass) matches for types inside a namespace too.
            declaringType = stackFrame.GetMethod().DeclaringType.ToString();
            string declaringName = stackFrame.GetMethod().DeclaringType.Name;

            if (classesOn.Contains(declaringType) || classesOn.Contains(declaringName)) return true;
            else if (classesOff.Contains(declaringType) || classesOff.Contains(declaringName)) return false;
            else return unknownClassesOn;
        }

        // Returns a modified string format based on the format settings
        static string FormattedMessage(CYDAVIKLogCategory lc, string orig)
        {
            // A category only gets a format through FormatCategoryLogs or the config; otherwise
            // the message goes out unchanged.
            if (LogStates[lc].format == null) return orig;
            else return string.Format( "{0}{1}{2}", LogStates[lc].format.prefix, orig, LogStates[lc].format.suffix );
        }

        static void CyteToWarning(string str) { Debug.LogError("!!! Hey, Listen !!! " + str); }

        // END: Private Functions Start Here



        // START: Load Config Start Here

        public static void RegisterLogCategory(string tag, CYDAVIKLogCategory lc)
        {
            // Dictionary.Add throws on a tag already used, so two categories built with the same
            // string fail here.
            _registeredCategories.Add(tag, lc);
            // Loading the config here means the first category created triggers the file read,
            // which is usually DEFAULT from BaseLogConfig's static setup.
            LoadConfig();
            _recentRegisteredCategory = lc;
            // Applies the config only to the category just registered; categories made earlier
            // were handled by their own calls.
            ConfigCategories();
        }

        // Load config while putting forceLoad as false can avoid unnecessary loading of the config file.
        // This purposefully avoid using a constructor method because a constructor cannot be called without an instance.
        public static void LoadConfig(bool force = false)
        {
            if (!configLoaded || force)
            {
                // Set before the load, so a missing or broken file is not retried on each new
                // category unless forced.
                configLoaded = true;

                TextAsset ta = Resources.Load<TextAsset>("CyteToConfig");
                // If the asset is missing on a forced reload, the previously loaded config stays
                // in use.
                if (ta != null) loadedConfig = JsonUtility.FromJson<CYDAVIKLogConfigJson>(ta.text);

                if (loadedConfig == null)
                {
                    CyteToWarning("Could not find / parse CyteToConfig.json");
                    return;
                }

                // Global switches come first, so the per-class and per-category entries that
                // follow can override them.
                if (loadedConfig.AllCategoriesOn) AllCategoryLogsOn();
                else AllCategoryLogsOff();

                if (loadedConfig.AllClassesOn) AllClassLogsOn();
                else AllClassLogsOff();

                if (loadedConfig.ShowIfClassANDCategory) ShowIfClassANDCategory();
                else ShowIfClassORCategory();

                if (loadedConfig.ClassesOn != null)
                {
                    for (int i = 0; i < loadedConfig.ClassesOn.Length; i++)
                    {
                        ClassLogsOn(loadedConfig.ClassesOn[i]);
                    }
                }

                if (loadedConfig.Formats != null)
                {
                    for (int i = 0; i < loadedConfig.Formats.Length; i++)
                    {
                        CYDAVIKLogConfigFormat f = loadedConfig.Formats[i];
                        // Entries missing any field are dropped silently rather than stored with
                        // null members.
                        if (f.Prefix != null && f.Suffix != null && f.Categories != null)
                        {
                            f.LogFormat = new CYDAVIKLogFormat(f.Prefix, f.Suffix);
                            // A forced reload appends again, so the same formats can build up in
                            // the list; a later match overrides an earlier one for a category.
                            _configFormats.Add(f);
                        }
                    }
                }

                // Covers categories that registered before the config was loaded, but only the
                // latest one.
                ConfigCategories();
            }
        }

        static void ConfigCategories()
        {
            // CategoriesOn can only turn a category on; a category not listed keeps the state it
            // registered with.
            if (_recentRegisteredCategory != null && loadedConfig != null)
            {
                // Some of these if statements ensure that values are only changed if that category config exists. Defaults will be honored otherwise.
                if (loadedConfig.CategoriesOn != null && loadedConfig.CategoriesOn.Contains(_recentRegisteredCategory.tag))
                    CategoryLogsOn(_recentRegisteredCategory);

                for (int i = 0; i < _configFormats.Count; i++)
                {
                    if (_configFormats[i].Categories.Contains(_recentRegisteredCategory.tag))
                        FormatCategoryLogs(_recentRegisteredCategory, _configFormats[i].LogFormat);
                }
            }
        }

        // END: Load Config Start Here
    }
}
