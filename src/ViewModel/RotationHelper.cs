using System;
using System.Windows;

namespace QUAREFEN.Funkspiel.ViewModel
{
    /// <summary>
    /// Dreht Vektoren um einen Winkel.
    /// </summary>
    internal static class RotationHelper
    {
        /// <summary>
        /// Dreht den Vektor um den Winkel in Grad (positiv gegen den Uhrzeigersinn der mathematischen Achsen).
        /// </summary>
        public static Vector RotateVector(double degrees, Vector vector)
        {
            var radians = degrees * Math.PI / 180d;
            var cos = Math.Cos(radians);
            var sin = Math.Sin(radians);
            return new Vector(vector.X * cos - vector.Y * sin, vector.X * sin + vector.Y * cos);
        }
    }
}
