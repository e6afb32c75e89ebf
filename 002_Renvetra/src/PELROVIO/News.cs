/*
 * News records with language, text, link and image link fields, plus NewsList, a wrapper that
 * holds them outside the PELROVIO namespace.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PELROVIO {
    /// <summary>
    /// Class to populate news data
    /// </summary>
    public class NewsData
    {
        public int NewsID;
        public string Language;
        public string Title;
        public int Id;
        public int Type;
        public bool Active;
        public string Desc;
        public string Link;
        public string ImageLink;
    }
}

public class NewsList{
    public List<PELROVIO.NewsData> List;
}
