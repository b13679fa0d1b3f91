/*
 * Serializable size entry with a display name and a Use flag, compared by width, height and name.
 */
using System;
using UnityEngine;

namespace QuadaVel
{
    [Serializable]
    public struct Resolution
    {
        public string Name;
        public int Width;
        public int Height;
        public bool Use;

        public Resolution(int width, int height, string name)
        {
            Width = width;
            Height = height;
            Name = name;
            Use = true;
        }

        public Resolution(int width, int height)
        {
            Width = width;
            Height = height;
            // Without a given name, the name becomes the same WxH text that ToString returns, for
            // example 1920x1080.
            Name = Width + "x" + Height;
            Use = true;
        }

        public override string ToString()
        {
            // Name is left out, so this stays a plain size label for file names and logs.
            return Width + "x" + Height;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;

            Resolution r = (Resolution)obj;
            // Two entries of equal size but different names are unequal, and Use is not compared.
            return (Width == r.Width) && (Height == r.Height) && (Name == r.Name);
        }
        public override int GetHashCode()
        {
            return Width.GetHashCode() ^ Height.GetHashCode() ^ Name.GetHashCode();
        }
        public static bool operator ==(Resolution r1, Resolution r2)
        {
            return r1.Equals(r2);
        }
        public static bool operator !=(Resolution r1, Resolution r2)
        {
            return !r1.Equals(r2);
        }
    }
}
