/*
 * Keeps only the top of a stack of canvases clickable. Show pushes a canvas onto the manager,
 * which disables raycasts on the previous top, saves the canvas's own sorting, and moves it to a
 * shared layer with a rising order so the newest draws above. Hide removes it, restores its saved
 * sorting and re-enables whatever is now on top.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Welrinor 
{
	[RequireComponent(typeof(Canvas), typeof(GraphicRaycaster))]
	public class WelrinorBlockableCanvas : MonoBehaviour, IBlockableCanvas 
	{
		GraphicRaycaster raycaster;
		Canvas myCanvas; 

		void Awake() 
		{
			raycaster = GetComponent<GraphicRaycaster> ();
			myCanvas = GetComponent<Canvas> ();
		}
		public virtual void Show() 
		{
			WelrinorSingleton<WelrinorBlockableCanvasManager>.Instance.Add (this);
		}

		public virtual void Hide() 
		{
			// When no manager exists, Hide does nothing.
			if(WelrinorSingleton<WelrinorBlockableCanvasManager>.HasInstance)
				WelrinorSingleton<WelrinorBlockableCanvasManager>.Instance.Remove (this);
		}

		#region IBlockableCanvas implementation
		void IBlockableCanvas.Active ()
		{
			raycaster.enabled = true;
		}

		void IBlockableCanvas.DeActive ()
		{
			raycaster.enabled = false;
		}

		bool IBlockableCanvas.IsBlockable ()
		{
			return true;
		}

		SortOrder IBlockableCanvas.GetOrder() {
			return new SortOrder(myCanvas.sortingLayerName, myCanvas.sortingOrder);
		}

		void IBlockableCanvas.SetOrder(SortOrder val) {
			myCanvas.sortingOrder = val.sortingOrder;
			myCanvas.sortingLayerName = val.sortingLayer;
		}

		#endregion
	}

	public class SortOrder {
		public int sortingOrder;
		public string sortingLayer;

		public SortOrder(string layer, int order) {
			this.sortingLayer = layer;
			this.sortingOrder = order;
		}
	}

	public class WelrinorBlockableCanvasManager : WelrinorSingleton<WelrinorBlockableCanvasManager>
	{
		const string LAYER_NAME = "WelrinorBlockableCanvas";
		/// <summary>
		/// This counter only grows, so each Add gets a higher order than every earlier one.
		/// </summary>
		int index = 0;
		WelrinorStack<IBlockableCanvas> canvasList = new WelrinorStack<IBlockableCanvas> ();
		Dictionary<IBlockableCanvas, SortOrder> prevOrder = new Dictionary<IBlockableCanvas, SortOrder> ();

		public void Add(IBlockableCanvas obj) 
		{
			// Only a blockable newcomer disables the current top.
			if (!canvasList.IsEmpty () && obj.IsBlockable ()) {
				canvasList.Peek ().DeActive ();
			}

			// Re-adding a canvas moves it to the top instead of adding a second entry.
			if (canvasList.Contains (obj)) {
				canvasList.Remove (obj);
			}

			//save curr
			if (!prevOrder.ContainsKey (obj)) {
				prevOrder.Add (obj, obj.GetOrder ());
			}

			obj.SetOrder(new SortOrder(LAYER_NAME, ++index)); 

			canvasList.Push (obj);
			obj.Active ();
		}

		public void Remove(IBlockableCanvas obj) 
		{
			obj.DeActive ();

			//return prev
			if (prevOrder.ContainsKey (obj)) {
				obj.SetOrder (prevOrder [obj]);
				prevOrder.Remove (obj);
			}

			canvasList.Remove (obj);

			// The new top is re-enabled after any removal. If the removed canvas was not the top,
			// that top was already active.
			if (!canvasList.IsEmpty () && obj.IsBlockable ()) {
				canvasList.Peek ().Active ();
			}
		}
	}
}
