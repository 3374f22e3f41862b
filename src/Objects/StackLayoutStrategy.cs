/*
 * Lays out elements as a single vertical column. Calculate records one row per measured size, each
 * as tall as its element, with every row as wide as the widest element. GetPosition, GetIndex and
 * ResultSize read these rows, so Calculate must run again whenever the measures change.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Rozhlas.Objects
{
    public class StackLayoutStrategy : ILayoutStrategy
    {
        public Size ResultSize
        {
            get
            {
                // watch out for empty rows
                if (!_rowHeights.Any())
                    return new Size();
                
                return new Size(_colWidth, _rowHeights.Sum());
            }
        }

        public void Calculate(Size availableSize, Size[] measures)
        {
            BaseCalculation(availableSize, measures);
        }

        /// <summary>
        /// The row's top is the sum of the heights above it: heights 20, 30, 10 and index 2 give y
        /// 50 and height 10.
        /// </summary>
        public Rect GetPosition(int index)
        {
            int i = index;
            double x = 0;
            double y = 0;

            for (var row = 0; row < i; row++)
            {
                y += _rowHeights[row];
            }

            return new Rect(new Point(x, y), new Size(_colWidth, _rowHeights[i]));
        }

        /// <summary>
        /// Heights 20, 30, 10 and Y 25 add 20 then 30, stop at 50 and step back to row 1. A Y on a
        /// boundary such as 20 belongs to the row above it. Y at or below 0, or no rows, gives 0,
        /// and Y past the end gives the last row.
        /// </summary>
        public int GetIndex(Point position)
        {
            double y = 0;
            int i = 0;
            while (y < position.Y && _rowHeights.Count > i)
            {
                y += _rowHeights[i];
                i++;
            }

            i--;
            if (i < 0)
            {
                i = 0;
            }

            return i;
        }

        #region private

        private readonly List<double> _rowHeights = new List<double>();
        private double _colWidth;
        private int _elementCount;

        private void BaseCalculation(Size availableSize, Size[] measures)
        {
            _elementCount = measures.Length;
            _colWidth = 0;

            bool refit = true;

            while (refit)
            {
                refit = false;

                ResetSizes();

                for (var i = 0; i < measures.Length; i++)
                {
                    double heigts = 0;

                    _colWidth = System.Math.Max(_colWidth, measures[i].Width);
                    heigts = System.Math.Max(heigts, measures[i].Height);

                    _rowHeights.Add(heigts);
                }
            }
        }

        private void ResetSizes()
        {
            _rowHeights.Clear();
        }

        #endregion
    }
}
