/*
 * Holds the loaded themes and the id of the current one, which is 0 until changeCurrentTheme sets
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using model.data;

namespace model
{
	public class ThemeProxy : BaseProxy<Theme>
	{
		int _currentThemeId;

		public ThemeProxy() {
		}

		public override string name {
			get {return "theme";}
		}

		public Theme currentTheme {
			// Indexes the dictionary directly, so an id that is not in dataDic throws
			// KeyNotFoundException.
			get { return dataDic[_currentThemeId]; }
		}

		public void changeCurrentTheme(int themeId) {
			Theme themeData = getDataById(themeId);
			_currentThemeId = themeId;
		}

		public Dictionary<int, Theme> getThemes(){ return dataDic; }
	}
}
