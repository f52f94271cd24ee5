/*
 * Keeps a menu entry's foreign-key ids and its navigation references consistent with each other
 * and with the inverse collections on the related objects. Each id setter drops a linked object
 * whose key no longer matches. Each reference setter moves this menu out of the old object's
 * inverse collection and into the new one, then copies the new object's key into the id. The
 * lazily created collections listen for their own changes and set or clear the matching reference
 * on each added or removed item. The shared _settingFK flag stops an id from being cleared while
 * that id's own setter is running.
 */
using System;
using System.Collections.Generic;

namespace BELLERO.FenleLioModel
{
    public class Menu
    {
        public virtual int MenuId { get; set; }
        public virtual string MenuName { get; set; }
        public virtual string MenuURL { get; set; }
        /// <summary>
        /// Setting the id to a value the linked ParentMenuDetails does not have drops that link.
        /// For example, with ParentMenuId 5 and ParentMenuDetails being menu 5, assigning 7 clears
        /// ParentMenuDetails, which removes this menu from menu 5's ParentMenus. The new id 7 is
        /// then stored, with no object linked until one is assigned.
        /// </summary>
        public virtual Nullable<int> ParentMenuId
        {
            get { return _parentMenuId; }
            set
            {
                // While this flag is true, clearing ParentMenuDetails below makes
                // FixupParentMenuDetails skip its step that would null ParentMenuId, so the value
                // about to be stored is not overwritten.
                try
                {
                    _settingFK = true;
                    if (_parentMenuId != value)
                    {
                        // When value is null, the int MenuId never equals it, so assigning null
                        // always drops any linked parent object.
                        if (ParentMenuDetails != null && ParentMenuDetails.MenuId != value)
                        {
                            ParentMenuDetails = null;
                        }
                        _parentMenuId = value;
                    }
                }
                finally
                {
                    // The flag is reset in finally so that an exception thrown during the fixup
                    // does not leave later reference clears unable to null their ids.
                    _settingFK = false;
                }
            }
        }
        private Nullable<int> _parentMenuId;
        public virtual Nullable<int> ListOrder { get; set; }
        /// <summary>
        /// Uses the same pattern as ParentMenuId, comparing against MenuTargetDetails.ListValueId
        /// and fixing up through FixupMenuTargetDetails.
        /// </summary>
        public virtual Nullable<int> MenuTargetCode
        {
            get { return _menuTargetCode; }
            set
            {
                try
                {
                    _settingFK = true;
                    if (_menuTargetCode != value)
                    {
                        if (MenuTargetDetails != null && MenuTargetDetails.ListValueId != value)
                        {
                            MenuTargetDetails = null;
                        }
                        _menuTargetCode = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }
        private Nullable<int> _menuTargetCode;
        /// <summary>
        /// Uses the same pattern, comparing against MenuLoggedStatusDetails.ListValueId.
        /// </summary>
        public virtual Nullable<int> MenuLoggedStatusCode
        {
            get { return _menuLoggedStatusCode; }
            set
            {
                try
                {
                    _settingFK = true;
                    if (_menuLoggedStatusCode != value)
                    {
                        if (MenuLoggedStatusDetails != null && MenuLoggedStatusDetails.ListValueId != value)
                        {
                            MenuLoggedStatusDetails = null;
                        }
                        _menuLoggedStatusCode = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }
        private Nullable<int> _menuLoggedStatusCode;
        public virtual Nullable<bool> IsDivider_Ind { get; set; }
        public virtual Nullable<bool> IsParentMenu_Ind { get; set; }
        /// <summary>
        /// Uses the same pattern, comparing against MenuCreatedUser.UserId; UpdatedUserId below
        /// mirrors it with MenuUpdatedUser.
        /// </summary>
        public virtual Nullable<int> CreatedUserId
        {
            get { return _createdUserId; }
            set
            {
                try
                {
                    _settingFK = true;
                    if (_createdUserId != value)
                    {
                        if (MenuCreatedUser != null && MenuCreatedUser.UserId != value)
                        {
                            MenuCreatedUser = null;
                        }
                        _createdUserId = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }
        private Nullable<int> _createdUserId;
        public virtual Nullable<System.DateTime> DateCreated { get; set; }
        public virtual Nullable<int> UpdatedUserId
        {
            get { return _updatedUserId; }
            set
            {
                try
                {
                    _settingFK = true;
                    if (_updatedUserId != value)
                    {
                        if (MenuUpdatedUser != null && MenuUpdatedUser.UserId != value)
                        {
                            MenuUpdatedUser = null;
                        }
                        _updatedUserId = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }
        private Nullable<int> _updatedUserId;
        public virtual Nullable<System.DateTime> DateUpdated { get; set; }
    
        /// <summary>
        /// Assigning the same instance again is a no-op, so the fixup runs only when the referenced
        /// object really changes. The old object is captured first so that the fixup can remove
        /// this menu from it.
        /// </summary>
        public virtual ListValue MenuLoggedStatusDetails
        {
            get { return _menuLoggedStatusDetails; }
            set
            {
                if (!object.ReferenceEquals(_menuLoggedStatusDetails, value))
                {
                    var previousValue = _menuLoggedStatusDetails;
                    _menuLoggedStatusDetails = value;
                    FixupMenuLoggedStatusDetails(previousValue);
                }
            }
        }
        private ListValue _menuLoggedStatusDetails;
    
        public virtual ListValue MenuTargetDetails
        {
            get { return _menuTargetDetails; }
            set
            {
                if (!object.ReferenceEquals(_menuTargetDetails, value))
                {
                    var previousValue = _menuTargetDetails;
                    _menuTargetDetails = value;
                    FixupMenuTargetDetails(previousValue);
                }
            }
        }
        private ListValue _menuTargetDetails;
    
        /// <summary>
        /// Holds the menus whose ParentMenuDetails is this menu; FixupParentMenus keeps that link
        /// in step with adds and removes.
        /// </summary>
        public virtual ICollection<Menu> ParentMenus
        {
            get
            {
                // The collection is created on first read, with the fixup handler already
                // attached, so a new entity never returns null here.
                if (_parentMenus == null)
                {
                    var newCollection = new FixupCollection<Menu>();
                    newCollection.CollectionChanged += FixupParentMenus;
                    _parentMenus = newCollection;
                }
                return _parentMenus;
            }
            // The handler moves from the old collection to the new one. A collection that is not a
            // FixupCollection gets no handler, so its later adds and removes do not update the
            // children's ParentMenuDetails.
            set
            {
                if (!object.ReferenceEquals(_parentMenus, value))
                {
                    var previousValue = _parentMenus as FixupCollection<Menu>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupParentMenus;
                    }
                    _parentMenus = value;
                    var newValue = value as FixupCollection<Menu>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupParentMenus;
                    }
                }
            }
        }
        private ICollection<Menu> _parentMenus;
    
        /// <summary>
        /// Setting this adds the menu to the parent's ParentMenus and copies the parent's MenuId
        /// into ParentMenuId; setting null removes it and nulls the id unless an id setter is
        /// running.
        /// </summary>
        public virtual Menu ParentMenuDetails
        {
            get { return _parentMenuDetails; }
            set
            {
                if (!object.ReferenceEquals(_parentMenuDetails, value))
                {
                    var previousValue = _parentMenuDetails;
                    _parentMenuDetails = value;
                    FixupParentMenuDetails(previousValue);
                }
            }
        }
        private Menu _parentMenuDetails;
    
        public virtual UserProfile MenuCreatedUser
        {
            get { return _menuCreatedUser; }
            set
            {
                if (!object.ReferenceEquals(_menuCreatedUser, value))
                {
                    var previousValue = _menuCreatedUser;
                    _menuCreatedUser = value;
                    FixupMenuCreatedUser(previousValue);
                }
            }
        }
        private UserProfile _menuCreatedUser;
    
        public virtual UserProfile MenuUpdatedUser
        {
            get { return _menuUpdatedUser; }
            set
            {
                if (!object.ReferenceEquals(_menuUpdatedUser, value))
                {
                    var previousValue = _menuUpdatedUser;
                    _menuUpdatedUser = value;
                    FixupMenuUpdatedUser(previousValue);
                }
            }
        }
        private UserProfile _menuUpdatedUser;
    
        /// <summary>
        /// A collection of ListValue items kept mirrored by FixupMenuUserRoles, which adds or
        /// removes this menu in each item's own MenuUserRoles.
        /// </summary>
        public virtual ICollection<ListValue> MenuUserRoles
        {
            get
            {
                if (_menuUserRoles == null)
                {
                    var newCollection = new FixupCollection<ListValue>();
                    newCollection.CollectionChanged += FixupMenuUserRoles;
                    _menuUserRoles = newCollection;
                }
                return _menuUserRoles;
            }
            // Uses the same handler swap as ParentMenus; only a FixupCollection assigned here
            // stays mirrored.
            set
            {
                if (!object.ReferenceEquals(_menuUserRoles, value))
                {
                    var previousValue = _menuUserRoles as FixupCollection<ListValue>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupMenuUserRoles;
                    }
                    _menuUserRoles = value;
                    var newValue = value as FixupCollection<ListValue>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupMenuUserRoles;
                    }
                }
            }
        }
        private ICollection<ListValue> _menuUserRoles;


        /// <summary>
        /// This one flag is shared by all five id setters; each id setter sets it and then resets
        /// it to false.
        /// </summary>
        private bool _settingFK = false;
    
        /// <summary>
        /// Works in order: leave the old status's inverse collection, join the new one, then align
        /// the id. The Contains checks keep this menu from being listed twice.
        /// </summary>
        private void FixupMenuLoggedStatusDetails(ListValue previousValue)
        {
            if (previousValue != null && previousValue.MenuLoggedStatuses.Contains(this))
            {
                previousValue.MenuLoggedStatuses.Remove(this);
            }
    
            if (MenuLoggedStatusDetails != null)
            {
                if (!MenuLoggedStatusDetails.MenuLoggedStatuses.Contains(this))
                {
                    MenuLoggedStatusDetails.MenuLoggedStatuses.Add(this);
                }
                // Assigning the id runs the MenuLoggedStatusCode setter, which finds the linked
                // key equal to the new value and so keeps this reference.
                if (MenuLoggedStatusCode != MenuLoggedStatusDetails.ListValueId)
                {
                    MenuLoggedStatusCode = MenuLoggedStatusDetails.ListValueId;
                }
            }
            else if (!_settingFK)
            {
                 // Reached when the reference was cleared directly rather than by the id setter,
                 // so the now-unlinked id is nulled too.
                 MenuLoggedStatusCode = null;
            }
        }
    
        /// <summary>
        /// Follows the same sequence as FixupMenuLoggedStatusDetails, using the MenuTargets
        /// collection and MenuTargetCode.
        /// </summary>
        private void FixupMenuTargetDetails(ListValue previousValue)
        {
            if (previousValue != null && previousValue.MenuTargets.Contains(this))
            {
                previousValue.MenuTargets.Remove(this);
            }
    
            if (MenuTargetDetails != null)
            {
                if (!MenuTargetDetails.MenuTargets.Contains(this))
                {
                    MenuTargetDetails.MenuTargets.Add(this);
                }
                if (MenuTargetCode != MenuTargetDetails.ListValueId)
                {
                    MenuTargetCode = MenuTargetDetails.ListValueId;
                }
            }
            else if (!_settingFK)
            {
                 MenuTargetCode = null;
            }
        }
    
        /// <summary>
        /// For example, assigning menu 9 as the parent removes this menu from the old parent's
        /// ParentMenus, adds it to menu 9's ParentMenus, and sets ParentMenuId to 9.
        /// </summary>
        private void FixupParentMenuDetails(Menu previousValue)
        {
            if (previousValue != null && previousValue.ParentMenus.Contains(this))
            {
                previousValue.ParentMenus.Remove(this);
            }
    
            if (ParentMenuDetails != null)
            {
                if (!ParentMenuDetails.ParentMenus.Contains(this))
                {
                    ParentMenuDetails.ParentMenus.Add(this);
                }
                // The comparison avoids re-entering the id setter when the id already matches, for
                // example when the id was set before the reference.
                if (ParentMenuId != ParentMenuDetails.MenuId)
                {
                    ParentMenuId = ParentMenuDetails.MenuId;
                }
            }
            else if (!_settingFK)
            {
                 // Skipped while the ParentMenuId setter is the caller, because that setter is
                 // about to store its own value.
                 ParentMenuId = null;
            }
        }
    
        /// <summary>
        /// Follows the same sequence against the user's MenuCreatedUsers collection and
        /// CreatedUserId.
        /// </summary>
        private void FixupMenuCreatedUser(UserProfile previousValue)
        {
            if (previousValue != null && previousValue.MenuCreatedUsers.Contains(this))
            {
                previousValue.MenuCreatedUsers.Remove(this);
            }
    
            if (MenuCreatedUser != null)
            {
                if (!MenuCreatedUser.MenuCreatedUsers.Contains(this))
                {
                    MenuCreatedUser.MenuCreatedUsers.Add(this);
                }
                if (CreatedUserId != MenuCreatedUser.UserId)
                {
                    CreatedUserId = MenuCreatedUser.UserId;
                }
            }
            else if (!_settingFK)
            {
                 CreatedUserId = null;
            }
        }
    
        /// <summary>
        /// Follows the same sequence against the user's MenuUpdatedUsers collection and
        /// UpdatedUserId.
        /// </summary>
        private void FixupMenuUpdatedUser(UserProfile previousValue)
        {
            if (previousValue != null && previousValue.MenuUpdatedUsers.Contains(this))
            {
                previousValue.MenuUpdatedUsers.Remove(this);
            }
    
            if (MenuUpdatedUser != null)
            {
                if (!MenuUpdatedUser.MenuUpdatedUsers.Contains(this))
                {
                    MenuUpdatedUser.MenuUpdatedUsers.Add(this);
                }
                if (UpdatedUserId != MenuUpdatedUser.UserId)
                {
                    UpdatedUserId = MenuUpdatedUser.UserId;
                }
            }
            else if (!_settingFK)
            {
                 UpdatedUserId = null;
            }
        }

        /// <summary>
        /// Runs when this menu's ParentMenus changes and makes each added menu point at this one as
        /// its parent. Its reference fixup then sets the added menu's ParentMenuId to this MenuId
        /// and finds it already present here.
        /// </summary>
        private void FixupParentMenus(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Menu item in e.NewItems)
                {
                    item.ParentMenuDetails = this;
                }
            }

            if (e.OldItems != null)
            {
                foreach (Menu item in e.OldItems)
                {
                    // A removed menu is detached only if it still points here, so a menu that has
                    // already been given another parent keeps it.
                    if (object.ReferenceEquals(item.ParentMenuDetails, this))
                    {
                        item.ParentMenuDetails = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Mirrors changes to MenuUserRoles onto each ListValue's own MenuUserRoles, so the
        /// many-to-many link is visible from both sides.
        /// </summary>
        private void FixupMenuUserRoles(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ListValue item in e.NewItems)
                {
                    // The Contains check keeps this menu from being added twice to an item's
                    // collection.
                    if (!item.MenuUserRoles.Contains(this))
                    {
                        item.MenuUserRoles.Add(this);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (ListValue item in e.OldItems)
                {
                    // Removal is attempted only when this menu is present, so removing an item
                    // that never listed this menu changes nothing.
                    if (item.MenuUserRoles.Contains(this))
                    {
                        item.MenuUserRoles.Remove(this);
                    }
                }
            }
        }
    }
}
