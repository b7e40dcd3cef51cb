using System;
using System.Collections;
using System.Collections.Generic;

using LitJson;

namespace Game.Data
{
	/// <summary>
	/// Base of the data tables. DataManager.LoadData creates a table with GeneralUtils.Create and
	/// hands Init the text of its JSON file: an array of rows whose keys are the row struct's public
	/// fields, which LitJson maps by name (enums as numbers, unknown keys skipped).
	/// </summary>
	public abstract class DataSet
	{
		public abstract void Init(string json);

		protected static List<T> ReadRows<T>(string json)
		{
			List<T> rows = JsonMapper.ToObject<List<T>>(json);
			return (null != rows) ? rows : new List<T>();
		}

		/// <summary>
		/// Turns the JSON rows of an int table ([[a, b, c], ...]) into int[rows, columns], with at
		/// least the given size; a short or missing row leaves zeros.
		/// </summary>
		protected static int[,] ToTable(int[][] rows, int minRows, int minColumns)
		{
			int rowCount = Math.Max(minRows, (null != rows) ? rows.Length : 0);
			int columnCount = minColumns;
			for (int i = 0; null != rows && i < rows.Length; ++i)
			{
				if (null != rows[i])
					columnCount = Math.Max(columnCount, rows[i].Length);
			}

			int[,] table = new int[rowCount, columnCount];
			for (int i = 0; null != rows && i < rows.Length; ++i)
			{
				for (int j = 0; null != rows[i] && j < rows[i].Length; ++j)
					table[i, j] = rows[i][j];
			}
			return table;
		}
	}

	/// <summary>
	/// A table whose rows keep the file order and are looked up by one key field. A later row with
	/// the same key replaces the earlier one in lookups.
	/// </summary>
	public abstract class DataSet<K, T> : DataSet
	{
		protected List<T> _Rows;
		protected Dictionary<K, T> _Map;

		public override void Init(string json)
		{
			_Rows = Read(json);
			_Map = new Dictionary<K, T>();
			for (int i = 0; i < _Rows.Count; ++i)
			{
				K key = GetKey(_Rows[i]);
				if (null != key)
					_Map[key] = _Rows[i];
			}
		}

		/// <summary>
		/// Reads the rows; a table whose row has a field LitJson can't map reads it itself.
		/// </summary>
		protected virtual List<T> Read(string json)
		{
			return ReadRows<T>(json);
		}

		protected abstract K GetKey(T row);

		/// <summary>
		/// An unknown key gives the zeroed row, as the getters of DataManager do for a missing table.
		/// </summary>
		public T GetData(K key)
		{
			T row = default(T);
			if (null != key)
				_Map.TryGetValue(key, out row);
			return row;
		}

		/// <summary>
		/// Walks the rows (boxed) in file order.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return _Rows.GetEnumerator();
		}
	}
}
