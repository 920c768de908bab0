/*
 * Abstract base for UI elements that holds layout values, a parent/child list and a set of
 * animations with at most one current. While _IsAutoUpdate is true, FixedUpdate calls UpdateFamily
 * every physics step. That call advances the current animation, runs the overridable UpdateEntity,
 * walks the children only when _childrenDirty reports true, and then resets both dirty flags.
 * SetParent and every update need _cachedTransform, which only InitialiseEssential assigns. On
 * destruction the entity leaves its parent's list, clears its animations and is removed from
 * UIManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ixraLor
{
    public abstract class UIEntity : MonoBehaviour
    {
        // Variable
        public UI_PIVOT _Pivot = UI_PIVOT.Centre;
        public Vector3 _Position = Vector3.zero;
        public Vector3 _Angles = Vector3.zero;
        public Vector2 _Scale = Vector2.one;
        public Vector2 _Size = Vector2.one * 100.0f;
        public Color _Colour = Color.white;
        /// <summary>
        /// FixedUpdate skips all updating while this is false, and every ChangeAnimation overload
        /// sets it back to true.
        /// </summary>
        public bool _IsAutoUpdate = true;
        internal bool _IsInheritPivot = true;

        protected UI_TYPE _type;
        protected UIEntity _parentEntity;
        protected List<UIEntity> _childEntities = new List<UIEntity>();
        protected Transform _cachedTransform;
        protected UIDirty _dirty = new UIDirty(false);
        /// <summary>
        /// UpdateFamily reads this to decide whether to visit the children, and it is also handed
        /// down to them as their force flag.
        /// </summary>
        protected UIDirty _childrenDirty = new UIDirty(false);
        protected Vector3 _scaledPosition = Vector3.zero;
        protected Vector3 _pixelPivot = Vector3.zero;
        protected Vector3 _originalPixelPivot = Vector3.zero;
        protected float _resultAlpha = 1.0f;

        /// <summary>
        /// Holds an entry of _uiAnimations or null, because it is only assigned from that list or
        /// cleared when that entry is removed.
        /// </summary>
        private UIAnimation _currentUIAnimation;
        private List<UIAnimation> _uiAnimations = new List<UIAnimation>();


        // Property
        public UI_TYPE Type { get { return _type; } }
        public UIEntity ParentEntity { get { return _parentEntity; } }
        public Transform CachedTransform { get { return _cachedTransform; } }
        public UIAnimation CurrentUIAnimation { get { return _currentUIAnimation; } }
        public Vector3 ScaledPosition { get { return _scaledPosition; } }
        public Vector3 OriginalPixelPivot { get { return _originalPixelPivot; } }
        public float ResultAlpha { get { return _resultAlpha; } }
        /// <summary>
        /// This reads activeInHierarchy, so it can stay false after SetActive(true) while an
        /// ancestor GameObject is inactive.
        /// </summary>
        public bool Active { get { return this.gameObject.activeInHierarchy; } }
        public int UIAnimationCount { get { return _uiAnimations.Count; } }


        // Override this to initialise the entity.
        public virtual void Initialise(UIEntity parent) { }

        // Update this entity
        public void UpdateFamily(UIDirty forceUpdate = null)
        {
            // Update animation
            if (_currentUIAnimation != null)
                _currentUIAnimation.UpdateAnimation();

            // Update entity.
            UpdateEntity(forceUpdate);

            // Update children.
            if (_childrenDirty.CheckTrue())
                UpdateChildren(_childrenDirty, false);

            // Set state to false.
            _dirty = UIDirty.AllFalse;
            // The reset comes after the child pass because the children received _childrenDirty
            // itself as forceUpdate, so clearing it earlier would hand them all-false flags.
            _childrenDirty = UIDirty.AllFalse;
        }

        // Update this entity
        public void UpdateSelf(UIDirty forceUpdate = null)
        {
            // Update animation
            if (_currentUIAnimation != null)
                _currentUIAnimation.UpdateAnimation();

            // Update entity.
            UpdateEntity(forceUpdate);

            // Set state to false.
            _dirty = UIDirty.AllFalse;
            // _childrenDirty is cleared here without visiting the children, so their pending
            // changes are dropped until something marks them again.
            _childrenDirty = UIDirty.AllFalse;
        }

        // Update children.
        public void UpdateChildren(UIDirty forceUpdate = null, bool isUpdateSelf = true)
        {
            // Update self
            if (isUpdateSelf)
            {
                // Update animation
                if (_currentUIAnimation != null)
                    _currentUIAnimation.UpdateAnimation();

                // Update entity.
                UpdateEntity(forceUpdate);

                // Set state to false
                _dirty = UIDirty.AllFalse;
            }

            // Update self children.
            for (int i = 0; i < _childEntities.Count; i++)
                _childEntities[i].UpdateChildren(forceUpdate);

            // Set state to false.
            _childrenDirty = UIDirty.AllFalse;
        }

        public void SetActive(bool active)
        {
            this.gameObject.SetActive(active);
        }

        public void SetParent(UIEntity parent)
        {
            // A null parent leaves the entity where it is, so this method cannot detach an entity
            // to the UI root.
            if (parent == null)
                return;

            // Remove child.
            if (_parentEntity != null)
                _parentEntity.RemoveChild(this);

            // Add child to root;
            parent.AddChild(this);

            // Set parent.
            _parentEntity = parent;
            _cachedTransform.parent = parent.transform;
        }

        public void AddAnimation(UIAnimation uiAnimation)
        {
            if (uiAnimation == null)
                return;

            if (uiAnimation.LinkedEntity == null)
                return;

            // Only the first animation with this name is compared. A different instance with the
            // same name is still added, but name lookups keep returning the earlier one.
            UIAnimation foundAnimation = GetAnimation(uiAnimation.Name);
            if (foundAnimation == uiAnimation)
                return;

            _uiAnimations.Add(uiAnimation);
            // A newly added animation becomes current at once.
            ChangeAnimation(uiAnimation);
        }

        public UIAnimation GetAnimation(string name)
        {
            // Find scans the list in insertion order and returns null when no name matches.
            return _uiAnimations.Find((UIAnimation uiAnimation) =>
                { return uiAnimation.Name == name; } );
        }

        public UIAnimation GetAnimation(int index)
        {
            // An out-of-range index returns null instead of throwing. With three animations, index
            // 3 or -1 gives null.
            if (index < 0 || index > _uiAnimations.Count - 1)
                return null;

            return _uiAnimations[index];
        }

        public void ChangeAnimation(UIAnimation uiAnimation)
        {
            if (uiAnimation == null)
                return;

            // This rejects animations that were never added, so the current animation always comes
            // from the list.
            if (_uiAnimations.Contains(uiAnimation) == false)
                return;

            _currentUIAnimation = uiAnimation;
            _IsAutoUpdate = true;
        }

        public void ChangeAnimation(string name)
        {
            UIAnimation foundAnimation = GetAnimation(name);
            if (foundAnimation == null)
                return;

            _currentUIAnimation = foundAnimation;
            _IsAutoUpdate = true;
        }

        public void ChangeAnimation(int index)
        {
            if (index < 0 || index > _uiAnimations.Count - 1)
                return;

            _currentUIAnimation = _uiAnimations[index];
            _IsAutoUpdate = true;
        }

        public void RemoveAnimation(UIAnimation uiAnimation)
        {
            if (uiAnimation == null)
                return;

            // The current animation is cleared first so later updates no longer call the one being
            // removed.
            if (_currentUIAnimation == uiAnimation)
                _currentUIAnimation = null;

            uiAnimation.Clear();
            _uiAnimations.Remove(uiAnimation);
        }

        public void RemoveAnimation(string name)
        {
            UIAnimation foundAnimation = GetAnimation(name);
            // A name that matches nothing yields null, which the null guard turns into a no-op.
            // The same applies to a bad index below.
            RemoveAnimation(foundAnimation);
        }

        public void RemoveAnimation(int index)
        {
            UIAnimation foundAnimation = GetAnimation(index);
            RemoveAnimation(foundAnimation);
        }

        protected virtual void UpdateEntity(UIDirty forceUpdate) { }

        protected void InitialiseEssential(UIEntity parent)
        {
            // Assign layer.
            this.gameObject.layer = LayerMask.NameToLayer("UI");

            // Get transform.
            _cachedTransform = this.transform;
            // This hides the Transform component from the Inspector.
            _cachedTransform.hideFlags = HideFlags.HideInInspector;

            // Assign parent.
            if (parent != null)
            {
                // Add to parent.
                _cachedTransform.parent = parent._cachedTransform;
                // The parent is read back from the Transform, so it is the first UIEntity found on
                // the parent's GameObject.
                _parentEntity = _cachedTransform.parent.GetComponent<UIEntity>();
                parent.AddChild(this);
            }
            else
            {
                // Add to UI root.
                _cachedTransform.parent = UIManager.GetTransform();
            }
        }

        protected void CheckForceUpdate(UIDirty forceUpdate)
        {
            // A null value keeps the existing flags, while any other value replaces both flags
            // with the same object.
            if (forceUpdate == null)
                return;

            _dirty = forceUpdate;
            _childrenDirty = forceUpdate;
        }


        /// <summary>
        /// Each entity runs its own FixedUpdate, so a child can also be updated by its parent's
        /// child pass in the same step.
        /// </summary>
        void FixedUpdate()
        {
            if (_IsAutoUpdate == false)
                return;

            UpdateFamily();
        }

        void OnDestroy()
        {
            // Remove from parent.
            if (_parentEntity != null)
                _parentEntity.RemoveChild(this);

            // Clear all animations and release references.
            for (int i = _uiAnimations.Count-1; i > -1; i--)
                RemoveAnimation(_uiAnimations[i]);

            // Remove entity in list.
            UIManager.RemoveEntity(this);
        }

        /// <summary>
        /// This is private, so other entities reach it only from SetParent or InitialiseEssential.
        /// The Contains check keeps each child listed once.
        /// </summary>
        private void AddChild(UIEntity child)
        {
            if (child == null)
                return;

            if(_childEntities.Contains(child) == false)
                _childEntities.Add(child);
        }

        private void RemoveChild(UIEntity child)
        {
            if (child == null)
                return;

            if (_childEntities.Contains(child) == true)
                _childEntities.Remove(child);
        }
    }
}
