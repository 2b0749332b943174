/*
 * Generic rectangle over a struct type, holding X, Y, Width and Height, with a text form that cuts
 * each number to two decimals.
 */
using System;
using System.Linq;

namespace MyUtilities.Geometry
{
    public class Rectangle<T> where T : struct
    {
        #region Properties

        public T X { get; set; }

        public T Y { get; set; }

        public T Width { get; set; }

        public T Height { get; set; }

        #endregion Properties

        #region Constructors

        public Rectangle() : this(default(T), default(T), default(T), default(T))
        {

        }

        /// <summary>
        /// Height comes before width in this parameter list, unlike the order of the properties.
        /// </summary>
        public Rectangle(T x, T y, T height, T width)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        #endregion Constructors

        #region Methods

        public override string ToString()
        {
            string x = X.ToString();
            string y = Y.ToString();
            string width = Width.ToString();
            string height = Height.ToString();

            int numberOfDecimals = 2;

            // Cuts after the last '.' plus two digits without rounding, so 3.14159 prints as 3.14
            // and 2.5 stays 2.5; text with no '.', as under a comma-decimal culture, is left
            // whole.
            Func<string, string> cut = (str) => 
            {
                int index = str.LastIndexOf(".");
                if (index < 0)
                {
                    return str;
                }
                return str.Substring(0, Math.Min(str.Length, index + numberOfDecimals + 1));
            };
            x = cut(x);
            y = cut(y);
            width = cut(width);
            height = cut(height);

            return "x = " + x + ", y = " + y + ", width = " + width + ", height = " + height; 
        }

        #endregion Methods
    }
}
