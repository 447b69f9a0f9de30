using System;
using System.Collections.Generic;

namespace MathNet.Numerics.LinearAlgebra
{
    internal abstract partial class Matrix<T> : IFormattable, IEquatable<Matrix<T>>, System.ICloneable
        where T : struct, IEquatable<T>, IFormattable
    {
        /// <summary>
        /// Returns an IEnumerable that can be used to iterate through all columns of the matrix.
        /// </summary>
        /// <returns>An IEnumerable.</returns>
        public virtual IEnumerable<Vector<T>> EnumerateColumns()
        {
            // This is a deferred iterator. ColumnCount is read on each step once enumeration
            // starts, and each column vector is built only when it is requested.
            for (var i = 0; i < ColumnCount; i++)
            {
                yield return Column(i);
            }
        }

        /// <summary>
        /// Returns an IEnumerable that iterates through a range of columns of the matrix,
        /// clamped to the existing columns.
        /// </summary>
        public virtual IEnumerable<Vector<T>> EnumerateColumns(int index, int length)
        {
            // The end is clamped to ColumnCount, so a range past the edge is cut short. For
            // example, index 8 and length 5 on 10 columns gives end 10 and yields columns 8 and 9.
            // A length of zero or less yields nothing.
            var end = Math.Min(index + length, ColumnCount);
            // A negative index starts at 0, but the end is still index + length. For example,
            // index -2 and length 5 yields only columns 0 to 2.
            for (var i = Math.Max(index, 0); i < end; i++)
            {
                yield return Column(i);
            }
        }

        /// <summary>
        /// Enumerates all columns of the matrix, including their index.
        /// </summary>
        public virtual IEnumerable<(int, Vector<T>)> EnumerateIndexedColumns()
        {
            for (var i = 0; i < ColumnCount; i++)
            {
                yield return (i, Column(i));
            }
        }

        /// <summary>
        /// Enumerates a range of columns of the matrix, including their index,
        /// clamped to the existing columns.
        /// </summary>
        public virtual IEnumerable<(int, Vector<T>)> EnumerateIndexedColumns(int index, int length)
        {
            // The clamping here matches EnumerateColumns(index, length), so the paired index is
            // always a valid column number.
            var end = Math.Min(index + length, ColumnCount);
            for (var i = Math.Max(index, 0); i < end; i++)
            {
                yield return (i, Column(i));
            }
        }

        /// <summary>
        /// Returns an IEnumerable that can be used to iterate through all rows of the matrix.
        /// </summary>
        /// <returns>An IEnumerable.</returns>
        public virtual IEnumerable<Vector<T>> EnumerateRows()
        {
            for (var i = 0; i < RowCount; i++)
            {
                yield return Row(i);
            }
        }

        /// <summary>
        /// Enumerates all rows of the matrix, including their index.
        /// </summary>
        public virtual IEnumerable<(int, Vector<T>)> EnumerateIndexedRows()
        {
            for (var i = 0; i < RowCount; i++)
            {
                yield return (i, Row(i));
            }
        }

        /// <summary>
        /// Enumerates a range of rows of the matrix, including their index,
        /// clamped to the existing rows.
        /// </summary>
        public virtual IEnumerable<(int, Vector<T>)> EnumerateIndexedRows(int index, int length)
        {
            // Rows are clamped the same way as columns: the end is capped at RowCount and a
            // negative start is raised to 0.
            var end = Math.Min(index + length, RowCount);
            for (var i = Math.Max(index, 0); i < end; i++)
            {
                yield return (i, Row(i));
            }
        }
    }
}
