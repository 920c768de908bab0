/*
 * Records which aspects of an interface element have changed, one flag per aspect, and the
 * constructor sets every flag to the same value.
 */
using System;
using UnityEngine;

namespace ixraLor
{
	[System.Serializable]
	public class UIDirty 
	{
		#region Public Variables
		public bool _IsDirtyPosition;
		public bool _IsDirtyScale;
		public bool _IsDirtySize;
		public bool _IsDirtyColour;
		public bool _IsDirtyAlpha;
		public bool _IsDirtyType;

		public bool _IsDirtyMesh;
		#endregion

		#region Constructor
		public UIDirty(bool dirty = false)
		{
			_IsDirtyPosition = dirty;
			_IsDirtyScale = dirty;
			_IsDirtySize = dirty;
			_IsDirtyColour = dirty;
			_IsDirtyAlpha = dirty;
			_IsDirtyType = dirty;
			_IsDirtyMesh = dirty;
		}
		#endregion

		/// <summary>
		/// Returns true when at least one flag is set.
		/// </summary>
		public bool CheckTrue()
		{
			if(this._IsDirtyPosition == true || this._IsDirtyScale == true || this._IsDirtySize == true
				|| this._IsDirtyColour == true || this._IsDirtyAlpha == true || this._IsDirtyType == true || this._IsDirtyMesh == true)
			{
				return true;
			}

			return false;
		}

		#region Public Functions
		/// <summary>
		/// Each read builds a new instance, so changing the result never affects other callers.
		/// </summary>
		static public UIDirty AllTrue
		{
			get 
			{ 
				return new UIDirty(true);
			}
		}

		static public UIDirty AllFalse
		{
			get 
			{ 
				return new UIDirty(false);
			}
		}
		#endregion
	}
}
