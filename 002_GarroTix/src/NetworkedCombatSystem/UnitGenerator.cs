/*
 * Loads unit-generation settings once and uses them to produce unit names and portrait textures.
 * The constructor reads a config XML that lists countries (code to display name), the name-file
 * prefix and two icon folders, then passes the countries to a NameGenerator. Instance creates the
 * shared object on first access. Names come from the NameGenerator. Icons are loaded from Unity
 * Resources under the gender's folder plus the country code.
 */
using System.Collections.Generic;

using UnityEngine;
using GarroTix.Core;
using System.Xml;

namespace GarroTix.NetworkedCombatSystem
{
    public class UnitGenerator
    {
        /// <summary>
        /// Instance creates this lazily. The public constructor can still make separate instances,
        /// and each one reads the config again.
        /// </summary>
        private static UnitGenerator instance;
        private NameGenerator nameGenerator;
        private Dictionary<string, string> countries;
        private string maleIconFolder;
        private string femaleIconFolder;

        public UnitGenerator()
        {
            nameGenerator = new NameGenerator();
            countries = new Dictionary<string, string>();
            // All loading happens here, so the first access to Instance pays for reading the
            // config and every name file.
            Initialize();
        }

        public static UnitGenerator Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UnitGenerator();
                }
                return instance;
            }
        }

        void Initialize()
        {
            XmlDocument doc = Storage.LoadXmlResource(Configuration.RESOURCE_BASE_PATH + Configuration.UNITGENERATOR_CONFIG_FILE);
            if (doc == null)
            {
                Debug.LogError("Unit Generator: Cannot load config data xml");
                // When the config is missing, countries stays empty, the icon folders stay null
                // and the name generator is never initialized. Later name requests then throw on
                // the dictionary lookups.
                return;
            }

			XmlNodeList cntrs = doc.DocumentElement.SelectNodes("//Country");

			Logging.Log(LogLevel.DEBUG, "Unit Generator: Loading country count:" + cntrs.Count);
            foreach (XmlNode node in cntrs)
            {
                // The id attribute is the key used for name files and icon subfolders. A repeated
                // id throws from Add.
                string code = node.Attributes["id"].InnerText;
                string countryname = node.InnerText;
                Logging.Log(LogLevel.DEBUG, "Unit Generator: found " + code + countryname);
                countries.Add(code, countryname);
            }

            // SelectSingleNode returns null for a missing element, so each of these three elements
            // must be present or reading InnerText throws.
            string nameFilenamePrefix = doc.DocumentElement.SelectSingleNode("//NameFilenamePrefix").InnerText;

            maleIconFolder = doc.DocumentElement.SelectSingleNode("//MaleCharacterIconFolder").InnerText;
            femaleIconFolder = doc.DocumentElement.SelectSingleNode("//FemaleCharacterIconFolder").InnerText;
            
            nameGenerator.Initialize(nameFilenamePrefix, countries);
        }

        /// <summary>
        /// Returns only a unique name string. usedNames must leave at least one combination unused
        /// for the call to return.
        /// </summary>
        public string GenerateUnit(string countryCode, Gender gender, List<string> usedNames)
        {
            return nameGenerator.GetRandomNameByCountryCodeAndGender(countryCode, gender, usedNames);
        }

        public Texture2D GetRandomUnitIcon(string countryCode, Gender gender)
        {
            string path = string.Empty;
            // Every gender other than Female uses the male folder.
            if (gender == Gender.Female)
            {
                path = femaleIconFolder + "/" + countryCode;
            }
            else
            {
                path = maleIconFolder + "/" + countryCode;
            }
            
            // LoadAll looks inside the project's Resources folders, so the path is relative to
            // them, and each call loads the whole folder.
            Object[] icons = Resources.LoadAll(path, typeof(Texture2D));
            if (icons == null || icons.Length == 0)
            {
                Logging.Log(LogLevel.ERROR, "UnitGenerator: Icon folder empty trying to load random icon: " + path);
                return null;
            }
            else
            {
                // Unity's integer Random.Range excludes the upper bound, so with 5 icons the index
                // is 0 to 4.
                return (Texture2D)icons[Random.Range(0, icons.Length)];
            }
        }

        /// <summary>
        /// Chooses the folder the same way as GetRandomUnitIcon. The name match is exact and
        /// case-sensitive. Returns null when the folder is empty or no name matches.
        /// </summary>
        public Texture2D GetUnitIcon(string countryCode, Gender gender, string iconName)
        {
            string path = string.Empty;
            if (gender == Gender.Female)
            {
                path = femaleIconFolder + "/" + countryCode;
            }
            else
            {
                path = maleIconFolder + "/" + countryCode;
            }

            Object[] icons = Resources.LoadAll(path, typeof(Texture2D));

            if (icons == null || icons.Length == 0)
            {
                Logging.Log(LogLevel.ERROR, "UnitGenerator: Icon folder empty trying to load icon: " + path);
                return null;
            }
            else
            {
                // Textures are checked in the order LoadAll returns them, and the first one with
                // an equal name is returned.
                foreach (Texture2D icon in icons)
                {
                    if (icon.name.Equals(iconName))
                    {
                        return icon;
                    }
                }
            }

            return null;
        }
    }
}
