/*
 * Holds an icon, a title and headed text sections, each with link text and a URL, as a Unity
 * asset.
 */
using System;
using UnityEngine;

public class Readme : ScriptableObject
{
    public Texture2D icon;
    public string title;

    public Section[] sections;
    public bool loadedLayout;

    [Serializable]
    public class Section
    {
        public string heading;

        public string text;

        public string linkText;
        public string url;
    }
}
