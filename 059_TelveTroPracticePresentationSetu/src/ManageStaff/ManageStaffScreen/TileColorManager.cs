using System.Collections.Generic;
using System.Drawing;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
	/// <summary>
	/// Process-wide singleton that gives each staff key a fixed colour for the life of the process.
	/// </summary>
	public class TileColorManager
	{
		/// <summary>
		/// Key: staff key, Value: color index from which to find a color
		/// </summary>
		private readonly Dictionary<int, int> _staffColorIndexMap = new Dictionary<int, int>();

		/// <summary>
		/// 0 up to array.Count - 1
		/// </summary>
		private int _colorIndex;
		private static TileColorManager _instance;

		/// <summary>
		/// A small collection of similar colors that can be gotten to
		/// by index.
		/// </summary>
		private readonly Color[] _colors;

		private TileColorManager()
		{
			_colors = new[]
			{
						  Color.FromArgb(255, 211, 231, 217),
						  Color.FromArgb(255, 245, 233, 233),
						  Color.FromArgb(255, 210, 230, 230),
						  Color.FromArgb(255, 228, 236, 246),
						  Color.FromArgb(255, 244, 230, 235),
						  Color.FromArgb(255, 241, 242, 244),
						  Color.FromArgb(255, 215, 229, 208)
					  };
		}

		public Color GetColor(int staffKey)
		{
			// A staff key keeps its first colour. With 7 colours, the 8th new key wraps to index 0
			// and shares the 1st key's colour.
			if (!_staffColorIndexMap.TryGetValue(staffKey, out var index))
			{
				//Current index of the color array is maxed out, wrap back around to the zero position.
				if (_colorIndex >= _colors.Length)
				{
						_colorIndex = 0;
				}

				index = _colorIndex++;
				// The map only grows, and entries are never removed.
				_staffColorIndexMap.Add(staffKey, index);
			}

			return _colors[index];
		}

		/// <summary>
		/// Lazy creation without locking, so it must only be used from one thread, such as the UI
		/// thread.
		/// </summary>
		public static TileColorManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new TileColorManager();
				}

				return _instance;
			}
		}
	}
}
