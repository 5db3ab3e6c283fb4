using System.Collections.Generic;

/// <summary>
/// The provinces, cities and districts of the city picker (Resources Json/province).
/// </summary>
public class CityEntity
{
    public class CityInfo
    {
        public string name;
        public List<City> city;

        public string[] GetCityArray()
        {
            string[] names = new string[city.Count];
            for (int i = 0; i < city.Count; i++)
            {
                names[i] = city[i].name;
            }
            return names;
        }
    }

    public class City
    {
        public string name;
        public List<string> area;
    }
}
