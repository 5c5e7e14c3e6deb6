/*
 * Provides two fixed palettes of fully opaque colours (alpha 0xFF), built once in the constructor
 * and returned as read-only lists. The same list instances are returned on every call. The
 * foreground palette is the background palette with white put in front. Background index i
 * therefore matches foreground index i + 1; for example, Lime is background 1 and foreground 2.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Windows.UI;

namespace Dalnolia.Phone.AppService
{
    public class ColorsService
    {
        /// <summary>
        /// There are 21 entries, starting with black, and their order is fixed, so callers can
        /// store an index into this list.
        /// </summary>
        private readonly IReadOnlyList<Color> _backgrounds;
        /// <summary>
        /// There are 22 entries: white, then the background list in the same order.
        /// </summary>
        private readonly IReadOnlyList<Color> _foregrounds;

        public ColorsService()
        {
            // ReadOnlyCollection wraps the array, so callers cannot add, remove or replace colours
            // through the returned list.
            this._backgrounds = new ReadOnlyCollection<Color>(new[]
            {
                Color.FromArgb(0xFF, 0x00, 0x00, 0x00), // Black
                Color.FromArgb(0xFF, 0xA4, 0xC4, 0x00), // Lime
                Color.FromArgb(0xFF, 0x60, 0xA9, 0x17), // Emerald
                Color.FromArgb(0xFF, 0x00, 0x8A, 0x00), // Green
                Color.FromArgb(0xFF, 0x00, 0xAB, 0xA9), // Teal
                Color.FromArgb(0xFF, 0x1B, 0xA1, 0xE2), // Cyan
                Color.FromArgb(0xFF, 0x00, 0x50, 0xEF), // Cobalt
                Color.FromArgb(0xFF, 0x6A, 0x00, 0xFF), // Indigo
                Color.FromArgb(0xFF, 0xAA, 0x00, 0xFF), // Violet
                Color.FromArgb(0xFF, 0xF4, 0x72, 0xD0), // Pink
                Color.FromArgb(0xFF, 0xD8, 0x00, 0x73), // Magenta
                Color.FromArgb(0xFF, 0xA2, 0x00, 0x25), // Crimson
                Color.FromArgb(0xFF, 0xE5, 0x14, 0x00), // Red
                Color.FromArgb(0xFF, 0xFA, 0x68, 0x00), // Orange
                Color.FromArgb(0xFF, 0xF0, 0xA3, 0x0A), // Amber
                Color.FromArgb(0xFF, 0xE3, 0xC8, 0x00), // Yellow
                Color.FromArgb(0xFF, 0x82, 0x5A, 0x2C), // Brown
                Color.FromArgb(0xFF, 0x6D, 0x87, 0x64), // Olive
                Color.FromArgb(0xFF, 0x64, 0x76, 0x87), // Steel
                Color.FromArgb(0xFF, 0x76, 0x60, 0x8A), // Mauve
                Color.FromArgb(0xFF, 0x87, 0x79, 0x4E), // Taupe
            });

            // Only white is missing from the backgrounds. Every other colour appears in both lists
            // at positions one apart.
            this._foregrounds = new ReadOnlyCollection<Color>(new[]
            {
                Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF), // White
                Color.FromArgb(0xFF, 0x00, 0x00, 0x00), // Black
                Color.FromArgb(0xFF, 0xA4, 0xC4, 0x00), // Lime
                Color.FromArgb(0xFF, 0x60, 0xA9, 0x17), // Emerald
                Color.FromArgb(0xFF, 0x00, 0x8A, 0x00), // Green
                Color.FromArgb(0xFF, 0x00, 0xAB, 0xA9), // Teal
                Color.FromArgb(0xFF, 0x1B, 0xA1, 0xE2), // Cyan
                Color.FromArgb(0xFF, 0x00, 0x50, 0xEF), // Cobalt
                Color.FromArgb(0xFF, 0x6A, 0x00, 0xFF), // Indigo
                Color.FromArgb(0xFF, 0xAA, 0x00, 0xFF), // Violet
                Color.FromArgb(0xFF, 0xF4, 0x72, 0xD0), // Pink
                Color.FromArgb(0xFF, 0xD8, 0x00, 0x73), // Magenta
                Color.FromArgb(0xFF, 0xA2, 0x00, 0x25), // Crimson
                Color.FromArgb(0xFF, 0xE5, 0x14, 0x00), // Red
                Color.FromArgb(0xFF, 0xFA, 0x68, 0x00), // Orange
                Color.FromArgb(0xFF, 0xF0, 0xA3, 0x0A), // Amber
                Color.FromArgb(0xFF, 0xE3, 0xC8, 0x00), // Yellow
                Color.FromArgb(0xFF, 0x82, 0x5A, 0x2C), // Brown
                Color.FromArgb(0xFF, 0x6D, 0x87, 0x64), // Olive
                Color.FromArgb(0xFF, 0x64, 0x76, 0x87), // Steel
                Color.FromArgb(0xFF, 0x76, 0x60, 0x8A), // Mauve
                Color.FromArgb(0xFF, 0x87, 0x79, 0x4E), // Taupe
            });
        }

        /// <summary>
        /// This returns the shared instance built in the constructor, not a copy.
        /// </summary>
        public IReadOnlyList<Color> GetBackgrounds()
        {
            return _backgrounds;
        }

        /// <summary>
        /// Like GetBackgrounds, this returns the same shared instance on each call.
        /// </summary>
        public IReadOnlyList<Color> GetForegrounds()
        {
            return _foregrounds;
        }
    }
}
