/*
 * Contract for UI that shows one page chosen by an integer index.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	public interface IPage
	{
		void ShowPage(int index);
	}
}
