/*
 * Builds random full names from per-country XML lists. Initialize loads one resource per country
 * code and reads its N elements under SurNames, Male and Female into a surname table and male and
 * female given-name tables. The random-name method joins a given name and a surname with a space,
 * and keeps drawing until the result is not in the caller's used list. Initialize must run first,
 * because the lookups index the tables directly by country code and gender.
 */
namespace GarroTix.NetworkedCombatSystem
{
	using System.Collections.Generic;
	using System.Xml;
	
	using GarroTix.Core;

    public class NameGenerator
	{
		/// <summary>
		/// Maps a country code to gender to given names. Only Male and Female entries are created
		/// for each country.
		/// </summary>
		private Dictionary<string, Dictionary<Gender, List<string>>> givenNames = new Dictionary<string, Dictionary<Gender, List<string>>>();
		private Dictionary<string, List<string>> surNames = new Dictionary<string, List<string>>();

		public NameGenerator()
		{
		}

        /// <summary>
        /// Only the keys of countries are read. Loading the same code twice throws, because both
        /// tables use Add.
        /// </summary>
        public void Initialize(string fileprefix, Dictionary<string, string> countries)
		{

			foreach (var country in countries.Keys)
        	{
				XmlDocument doc = Storage.LoadXmlResource(Configuration.RESOURCE_BASE_PATH + fileprefix + country);
				
				if (doc == null)
				{
					Debugger.LogError("NameGenerator: Cannot load name data xml");
					// Returning here skips every country not yet loaded. Countries loaded earlier
					// stay in the tables.
					return;
				}

		        XmlNodeList lastnames = doc.DocumentElement.SelectNodes("//SurNames/N");
		        
				Logging.Log(LogLevel.DEBUG, "NameGenerator: Found surnames for " + country + " count:" + lastnames.Count);
		        
				List<string> surnamelist = new List<string>();
				foreach (XmlNode n in lastnames)
		        {
		            string name = n.InnerText;
		            surnamelist.Add(name);
		        }

                surNames.Add(country, surnamelist);

                List<string> maleNames = new List<string>();
                List<string> femaleNames = new List<string>();

                Dictionary<Gender, List<string>> given = new Dictionary<Gender, List<string>>();
                given.Add(Gender.Male, maleNames);
                given.Add(Gender.Female, femaleNames);
                // The lists are stored before they are filled, so the loops below add straight
                // into the stored lists.
                givenNames.Add(country, given);
                
				XmlNodeList malenames = doc.DocumentElement.SelectNodes("//Male/N");
                
				Logging.Log(LogLevel.DEBUG, "NameGenerator: Found male given name for " + country + " count:" + malenames.Count);

				foreach (XmlNode n in malenames)
                {
                    string name = n.InnerText;
                    maleNames.Add(name);
                    
                }
                
				XmlNodeList femalenames = doc.DocumentElement.SelectNodes("//Female/N");

				Logging.Log(LogLevel.DEBUG, "NameGenerator: Found female given name for " + country + " count:" + femalenames.Count);
				
				foreach (XmlNode n in femalenames)
                {
                    string name = n.InnerText;
                    femaleNames.Add(name);
                }
			}
		}

        /// <summary>
        /// There are (given names × surnames) possible results; for example, 2 male names and 3
        /// surnames give 6. The loop can end only if usedNames holds fewer than all of them.
        /// </summary>
        public string GetRandomNameByCountryCodeAndGender(string countryCode, Gender gender, List<string>usedNames)
		{
            string name = string.Empty;
            bool isUnique = false;
            while (!isUnique)
            {
                name = GetRandomFirstName(countryCode, gender)+ " " + GetRandomSurName(countryCode);

                if (!usedNames.Contains(name))
                {
                    isUnique = true;
                }
            }
			return name;
		}
		/// <summary>
		/// An unknown country code, or a gender with no list, throws from the dictionary lookup.
		/// </summary>
		string GetRandomFirstName(string countryCode, Gender gender)
		{
			int random = Combat.Random.Next(givenNames[countryCode][gender].Count);
			return givenNames[countryCode][gender][random];
		}
		string GetRandomSurName(string countryCode)
		{
			int random = Combat.Random.Next(surNames[countryCode].Count);
			return surNames[countryCode][random];
        }
	}
}
