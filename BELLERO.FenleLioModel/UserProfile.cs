/*
 * Holds a user account record and keeps its links to ListSet, ListValue, Menu and other
 * UserProfile objects consistent on both ends in memory. Each scalar key (UserStatusCode,
 * CreatedUserId, UpdatedUserId) is paired with a reference property. Setting a reference runs a
 * Fixup method that moves this profile from the old target's collection to the new one and copies
 * the target's id into the key. Setting a key drops a reference whose id no longer matches.
 * Collection properties are created on first read as FixupCollection instances, whose
 * CollectionChanged handler sets or clears the back-reference on each added or removed item. The
 * shared _settingFK flag lets a key setter clear its reference without that clearing wiping the
 * key it is about to store.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Objects;
using System.Data.EntityClient;

namespace BELLERO.FenleLioModel
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public class UserProfile
    {
        #region Primitive Properties
    
        /// <summary>
        /// Other profiles copy this value into their CreatedUserId or UpdatedUserId when this
        /// profile is assigned as their creator or updater reference. Changing it afterwards does
        /// not update those copies, because this is a plain auto property with no fixup.
        /// </summary>
        public virtual int UserId
        {
            get;
            set;
        }
    
        public virtual string Email
        {
            get;
            set;
        }
    
        /// <summary>
        /// Kept as a raw byte array. No code in this class transforms, compares or validates it.
        /// </summary>
        public virtual byte[] UserPassword
        {
            get;
            set;
        }
    
        public virtual string UserName
        {
            get;
            set;
        }
    
        public virtual string LastName
        {
            get;
            set;
        }
    
        public virtual string FirstName
        {
            get;
            set;
        }
    
        /// <summary>
        /// Nullable, so null is a third state separate from false, and readers must decide how to
        /// treat it.
        /// </summary>
        public virtual System.Nullable<bool> IsPasswordChangeRequired_Ind
        {
            get;
            set;
        }
    
        public virtual string IpAddress
        {
            get;
            set;
        }
    
        /// <summary>
        /// A short, so it holds values up to 32767. No code in this class increments, bounds or
        /// resets it.
        /// </summary>
        public virtual short LoginFailedCount
        {
            get;
            set;
        }
    
        public virtual System.Nullable<System.DateTime> DateLastLogin
        {
            get;
            set;
        }
    
        public virtual System.Nullable<System.DateTime> DatePasswordLastChanged
        {
            get;
            set;
        }
    
        /// <summary>
        /// Foreign key that mirrors UserStatusDetails.ListValueId. Example: details has id 5 and
        /// the key is set to 7, so the mismatched reference is cleared first and then 7 is stored.
        /// Setting 5 again while details has id 5 keeps the reference.
        /// </summary>
        public virtual System.Nullable<int> UserStatusCode
        {
            get { return _userStatusCode; }
            set
            {
                try
                {
                    // Raised before the reference may be cleared. FixupUserStatusDetails then
                    // skips its "UserStatusCode = null" branch, which would otherwise null the key
                    // that this setter is in the middle of assigning.
                    _settingFK = true;
                    // Assigning the current value does nothing, so no reference is dropped and no
                    // fixup runs.
                    if (_userStatusCode != value)
                    {
                        if (UserStatusDetails != null && UserStatusDetails.ListValueId != value)
                        {
                            // Clearing through the property runs FixupUserStatusDetails, which
                            // removes this profile from the old ListValue's UserStatuses
                            // collection.
                            UserStatusDetails = null;
                        }
                        // Stored only after the mismatched reference is gone, so the key and the
                        // reference never point at different ids once the setter returns.
                        _userStatusCode = value;
                    }
                }
                finally
                {
                    // Reset in finally so the flag never stays set after an exception. A stuck
                    // flag would stop later reference clears from nulling their keys.
                    _settingFK = false;
                }
            }
        }
        /// <summary>
        /// Backing field read by the getter and written only by the setter, so every change goes
        /// through the reference check.
        /// </summary>
        private System.Nullable<int> _userStatusCode;
    
        /// <summary>
        /// Unlike CreatedUserId and UpdatedUserId, this has no paired reference property, so
        /// setting it triggers no fixup.
        /// </summary>
        public virtual Nullable<int> OriginalUserId
        {
            get;
            set;
        }
    
        /// <summary>
        /// Same pattern as UserStatusCode, paired with UserProfileCreatedUserDetails. A new id that
        /// differs from the referenced profile's UserId clears that reference, and the flag keeps
        /// the clearing from nulling this key.
        /// </summary>
        public virtual System.Nullable<int> CreatedUserId
        {
            get { return _createdUserId; }
            set
            {
                try
                {
                    _settingFK = true;
                    if (_createdUserId != value)
                    {
                        if (UserProfileCreatedUserDetails != null && UserProfileCreatedUserDetails.UserId != value)
                        {
                            UserProfileCreatedUserDetails = null;
                        }
                        // Written after the stale creator reference is removed, so the two never
                        // disagree when the setter exits.
                        _createdUserId = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }
        private System.Nullable<int> _createdUserId;
    
        public virtual System.Nullable<System.DateTime> DateCreated
        {
            get;
            set;
        }
    
        /// <summary>
        /// Same pattern as CreatedUserId, paired with UserProfileUpdatedUserDetails and compared
        /// against its UserId.
        /// </summary>
        public virtual System.Nullable<int> UpdatedUserId
        {
            get { return _updatedUserId; }
            set
            {
                try
                {
                    _settingFK = true;
                    if (_updatedUserId != value)
                    {
                        if (UserProfileUpdatedUserDetails != null && UserProfileUpdatedUserDetails.UserId != value)
                        {
                            UserProfileUpdatedUserDetails = null;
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
        private System.Nullable<int> _updatedUserId;
    
        public virtual System.Nullable<System.DateTime> DateUpdated
        {
            get;
            set;
        }

        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// Never returns null when read. The first read creates a FixupCollection and subscribes
        /// FixupListSetCreatedUsers, so each later Add or Remove sets or clears the item's
        /// ListSetCreatedUserDetails.
        /// </summary>
        public virtual System.Collections.Generic.ICollection<ListSet> ListSetCreatedUsers
        {
            get
            {
                if (_listSetCreatedUsers == null)
                {
                    var newCollection = new FixupCollection<ListSet>();
                    newCollection.CollectionChanged += FixupListSetCreatedUsers;
                    _listSetCreatedUsers = newCollection;
                }
                return _listSetCreatedUsers;
            }
            set
            {
                // Reassigning the same instance is a no-op. Assigning null empties the field, so
                // the next read creates a fresh subscribed collection.
                if (!ReferenceEquals(_listSetCreatedUsers, value))
                {
                    var previousValue = _listSetCreatedUsers as FixupCollection<ListSet>;
                    if (previousValue != null)
                    {
                        // Unsubscribing the old collection means later edits to it no longer touch
                        // back-references on its items.
                        previousValue.CollectionChanged -= FixupListSetCreatedUsers;
                    }
                    _listSetCreatedUsers = value;
                    // Only a FixupCollection gets the handler. Any other ICollection
                    // implementation is stored as is, and changes to it update no back-references.
                    // Items already inside an assigned collection get no back-reference either,
                    // since only later changes raise the event.
                    var newValue = value as FixupCollection<ListSet>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupListSetCreatedUsers;
                    }
                }
            }
        }
        private ICollection<ListSet> _listSetCreatedUsers;
    
        /// <summary>
        /// Same lazy-create and subscribe pattern as ListSetCreatedUsers. Adds and removes here
        /// drive ListSetUpdatedUserDetails on each ListSet.
        /// </summary>
        public virtual System.Collections.Generic.ICollection<ListSet> ListSetUpdatedUsers
        {
            get
            {
                if (_listSetUpdatedUsers == null)
                {
                    var newCollection = new FixupCollection<ListSet>();
                    newCollection.CollectionChanged += FixupListSetUpdatedUsers;
                    _listSetUpdatedUsers = newCollection;
                }
                return _listSetUpdatedUsers;
            }
            set
            {
                if (!ReferenceEquals(_listSetUpdatedUsers, value))
                {
                    var previousValue = _listSetUpdatedUsers as FixupCollection<ListSet>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupListSetUpdatedUsers;
                    }
                    _listSetUpdatedUsers = value;
                    var newValue = value as FixupCollection<ListSet>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupListSetUpdatedUsers;
                    }
                }
            }
        }
        private ICollection<ListSet> _listSetUpdatedUsers;
    
        /// <summary>
        /// Same pattern. Changes drive ListValueCreatedUserDetails on each ListValue through
        /// FixupListValueCreatedUsers.
        /// </summary>
        public virtual System.Collections.Generic.ICollection<ListValue> ListValueCreatedUsers
        {
            get
            {
                if (_listValueCreatedUsers == null)
                {
                    var newCollection = new FixupCollection<ListValue>();
                    newCollection.CollectionChanged += FixupListValueCreatedUsers;
                    _listValueCreatedUsers = newCollection;
                }
                return _listValueCreatedUsers;
            }
            set
            {
                if (!ReferenceEquals(_listValueCreatedUsers, value))
                {
                    var previousValue = _listValueCreatedUsers as FixupCollection<ListValue>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupListValueCreatedUsers;
                    }
                    _listValueCreatedUsers = value;
                    var newValue = value as FixupCollection<ListValue>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupListValueCreatedUsers;
                    }
                }
            }
        }
        private ICollection<ListValue> _listValueCreatedUsers;
    
        /// <summary>
        /// Same pattern. Changes drive ListValueUpdatedUserDetails on each ListValue through
        /// FixupListValueUpdatedUsers.
        /// </summary>
        public virtual System.Collections.Generic.ICollection<ListValue> ListValueUpdatedUsers
        {
            get
            {
                if (_listValueUpdatedUsers == null)
                {
                    var newCollection = new FixupCollection<ListValue>();
                    newCollection.CollectionChanged += FixupListValueUpdatedUsers;
                    _listValueUpdatedUsers = newCollection;
                }
                return _listValueUpdatedUsers;
            }
            set
            {
                if (!ReferenceEquals(_listValueUpdatedUsers, value))
                {
                    var previousValue = _listValueUpdatedUsers as FixupCollection<ListValue>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupListValueUpdatedUsers;
                    }
                    _listValueUpdatedUsers = value;
                    var newValue = value as FixupCollection<ListValue>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupListValueUpdatedUsers;
                    }
                }
            }
        }
        private ICollection<ListValue> _listValueUpdatedUsers;
    
        /// <summary>
        /// Reference side of UserStatusCode. The new value is stored before FixupUserStatusDetails
        /// runs, because the fixup reads the property to find the new target, while the old target
        /// is passed in separately.
        /// </summary>
        public virtual ListValue UserStatusDetails
        {
            get { return _userStatusDetails; }
            set
            {
                // The reference check keeps a repeat assignment of the same ListValue from running
                // the fixup again.
                if (!ReferenceEquals(_userStatusDetails, value))
                {
                    var previousValue = _userStatusDetails;
                    _userStatusDetails = value;
                    FixupUserStatusDetails(previousValue);
                }
            }
        }
        private ListValue _userStatusDetails;
    
        /// <summary>
        /// Same pattern as the other collections. Changes drive MenuCreatedUser on each Menu
        /// through FixupMenuCreatedUsers.
        /// </summary>
        public virtual System.Collections.Generic.ICollection<Menu> MenuCreatedUsers
        {
            get
            {
                if (_menuCreatedUsers == null)
                {
                    var newCollection = new FixupCollection<Menu>();
                    newCollection.CollectionChanged += FixupMenuCreatedUsers;
                    _menuCreatedUsers = newCollection;
                }
                return _menuCreatedUsers;
            }
            set
            {
                if (!ReferenceEquals(_menuCreatedUsers, value))
                {
                    var previousValue = _menuCreatedUsers as FixupCollection<Menu>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupMenuCreatedUsers;
                    }
                    _menuCreatedUsers = value;
                    var newValue = value as FixupCollection<Menu>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupMenuCreatedUsers;
                    }
                }
            }
        }
        private ICollection<Menu> _menuCreatedUsers;
    
        /// <summary>
        /// Same pattern. Changes drive MenuUpdatedUser on each Menu through FixupMenuUpdatedUsers.
        /// </summary>
        public virtual System.Collections.Generic.ICollection<Menu> MenuUpdatedUsers
        {
            get
            {
                if (_menuUpdatedUsers == null)
                {
                    var newCollection = new FixupCollection<Menu>();
                    newCollection.CollectionChanged += FixupMenuUpdatedUsers;
                    _menuUpdatedUsers = newCollection;
                }
                return _menuUpdatedUsers;
            }
            set
            {
                if (!ReferenceEquals(_menuUpdatedUsers, value))
                {
                    var previousValue = _menuUpdatedUsers as FixupCollection<Menu>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupMenuUpdatedUsers;
                    }
                    _menuUpdatedUsers = value;
                    var newValue = value as FixupCollection<Menu>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupMenuUpdatedUsers;
                    }
                }
            }
        }
        private ICollection<Menu> _menuUpdatedUsers;
    
        /// <summary>
        /// Profiles whose creator reference is this profile. Adding one sets its
        /// UserProfileCreatedUserDetails, which in turn copies this UserId into its CreatedUserId.
        /// </summary>
        public virtual System.Collections.Generic.ICollection<UserProfile> UserProfileCreatedUsers
        {
            get
            {
                if (_userProfileCreatedUsers == null)
                {
                    var newCollection = new FixupCollection<UserProfile>();
                    newCollection.CollectionChanged += FixupUserProfileCreatedUsers;
                    _userProfileCreatedUsers = newCollection;
                }
                return _userProfileCreatedUsers;
            }
            set
            {
                if (!ReferenceEquals(_userProfileCreatedUsers, value))
                {
                    var previousValue = _userProfileCreatedUsers as FixupCollection<UserProfile>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupUserProfileCreatedUsers;
                    }
                    _userProfileCreatedUsers = value;
                    var newValue = value as FixupCollection<UserProfile>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupUserProfileCreatedUsers;
                    }
                }
            }
        }
        private ICollection<UserProfile> _userProfileCreatedUsers;
    
        /// <summary>
        /// Reference side of CreatedUserId. It is stored before FixupUserProfileCreatedUserDetails
        /// runs, so the fixup sees the new creator and gets the old one as its argument.
        /// </summary>
        public virtual UserProfile UserProfileCreatedUserDetails
        {
            get { return _userProfileCreatedUserDetails; }
            set
            {
                if (!ReferenceEquals(_userProfileCreatedUserDetails, value))
                {
                    var previousValue = _userProfileCreatedUserDetails;
                    _userProfileCreatedUserDetails = value;
                    FixupUserProfileCreatedUserDetails(previousValue);
                }
            }
        }
        private UserProfile _userProfileCreatedUserDetails;
    
        /// <summary>
        /// Profiles whose updater reference is this profile. It is kept in step with
        /// UserProfileUpdatedUserDetails on each member through FixupUserProfileUpdatedUsers.
        /// </summary>
        public virtual System.Collections.Generic.ICollection<UserProfile> UserProfileUpdatedUsers
        {
            get
            {
                if (_userProfileUpdatedUsers == null)
                {
                    var newCollection = new FixupCollection<UserProfile>();
                    newCollection.CollectionChanged += FixupUserProfileUpdatedUsers;
                    _userProfileUpdatedUsers = newCollection;
                }
                return _userProfileUpdatedUsers;
            }
            set
            {
                if (!ReferenceEquals(_userProfileUpdatedUsers, value))
                {
                    var previousValue = _userProfileUpdatedUsers as FixupCollection<UserProfile>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupUserProfileUpdatedUsers;
                    }
                    _userProfileUpdatedUsers = value;
                    var newValue = value as FixupCollection<UserProfile>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupUserProfileUpdatedUsers;
                    }
                }
            }
        }
        private ICollection<UserProfile> _userProfileUpdatedUsers;
    
        /// <summary>
        /// Reference side of UpdatedUserId, using the same store-then-fixup order as
        /// UserProfileCreatedUserDetails.
        /// </summary>
        public virtual UserProfile UserProfileUpdatedUserDetails
        {
            get { return _userProfileUpdatedUserDetails; }
            set
            {
                if (!ReferenceEquals(_userProfileUpdatedUserDetails, value))
                {
                    var previousValue = _userProfileUpdatedUserDetails;
                    _userProfileUpdatedUserDetails = value;
                    FixupUserProfileUpdatedUserDetails(previousValue);
                }
            }
        }
        private UserProfile _userProfileUpdatedUserDetails;
    
        /// <summary>
        /// Many-to-many link. Unlike the other collections, the handler updates a collection on
        /// each ListValue rather than a single reference.
        /// </summary>
        public virtual System.Collections.Generic.ICollection<ListValue> UserProfileUserRoles
        {
            get
            {
                if (_userProfileUserRoles == null)
                {
                    var newCollection = new FixupCollection<ListValue>();
                    newCollection.CollectionChanged += FixupUserProfileUserRoles;
                    _userProfileUserRoles = newCollection;
                }
                return _userProfileUserRoles;
            }
            set
            {
                if (!ReferenceEquals(_userProfileUserRoles, value))
                {
                    var previousValue = _userProfileUserRoles as FixupCollection<ListValue>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupUserProfileUserRoles;
                    }
                    _userProfileUserRoles = value;
                    var newValue = value as FixupCollection<ListValue>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupUserProfileUserRoles;
                    }
                }
            }
        }
        private ICollection<ListValue> _userProfileUserRoles;

        #endregion
        #region Association Fixup
    
        /// <summary>
        /// Called after the reference changes. It removes this profile from the previous
        /// ListValue's UserStatuses, adds it to the new one's, and syncs UserStatusCode. Example:
        /// switching from a ListValue with id 3 to one with id 5 removes this profile from the
        /// first, adds it to the second, and sets the key to 5.
        /// </summary>
        private void FixupUserStatusDetails(ListValue previousValue)
        {
            // The Contains check keeps the removal from firing a change on a collection that no
            // longer holds this profile.
            if (previousValue != null && previousValue.UserStatuses.Contains(this))
            {
                previousValue.UserStatuses.Remove(this);
            }
    
            if (UserStatusDetails != null)
            {
                // The Contains check keeps this profile from appearing twice in the target's
                // collection when it is already there.
                if (!UserStatusDetails.UserStatuses.Contains(this))
                {
                    UserStatusDetails.UserStatuses.Add(this);
                }
                if (UserStatusCode != UserStatusDetails.ListValueId)
                {
                    // Goes through the setter. Since the new key equals
                    // UserStatusDetails.ListValueId, the setter's mismatch check leaves the
                    // reference in place.
                    UserStatusCode = UserStatusDetails.ListValueId;
                }
            }
            else if (!_settingFK)
            {
                // Reached only when the reference was set to null from outside a key setter, for
                // example by a caller or a collection removal. The key is then cleared to match.
                // Inside UserStatusCode's setter the flag is true, so the key is left for that
                // setter to assign.
                UserStatusCode = null;
            }
        }
    
        /// <summary>
        /// Same steps as FixupUserStatusDetails, applied to the creator link: it moves this profile
        /// between UserProfileCreatedUsers collections and syncs CreatedUserId.
        /// </summary>
        private void FixupUserProfileCreatedUserDetails(UserProfile previousValue)
        {
            if (previousValue != null && previousValue.UserProfileCreatedUsers.Contains(this))
            {
                // Removing this profile from the old creator's collection raises that collection's
                // change event, and FixupUserProfileCreatedUsers runs on the old creator. It finds
                // that this profile's reference no longer points to the old creator, so it leaves
                // the reference alone.
                previousValue.UserProfileCreatedUsers.Remove(this);
            }
    
            if (UserProfileCreatedUserDetails != null)
            {
                if (!UserProfileCreatedUserDetails.UserProfileCreatedUsers.Contains(this))
                {
                    // Adding raises the new creator's change event, so
                    // FixupUserProfileCreatedUsers sets this profile's reference to the value it
                    // already holds. The setter's reference check makes that a no-op.
                    UserProfileCreatedUserDetails.UserProfileCreatedUsers.Add(this);
                }
                if (CreatedUserId != UserProfileCreatedUserDetails.UserId)
                {
                    // Example: creator with UserId 12 gives CreatedUserId 12. The setter sees the
                    // match and keeps the reference.
                    CreatedUserId = UserProfileCreatedUserDetails.UserId;
                }
            }
            else if (!_settingFK)
            {
                // Clears the key only when the reference was nulled outside CreatedUserId's
                // setter.
                CreatedUserId = null;
            }
        }
    
        /// <summary>
        /// Same steps for the updater link: it moves this profile between UserProfileUpdatedUsers
        /// collections and syncs UpdatedUserId.
        /// </summary>
        private void FixupUserProfileUpdatedUserDetails(UserProfile previousValue)
        {
            if (previousValue != null && previousValue.UserProfileUpdatedUsers.Contains(this))
            {
                previousValue.UserProfileUpdatedUsers.Remove(this);
            }
    
            if (UserProfileUpdatedUserDetails != null)
            {
                if (!UserProfileUpdatedUserDetails.UserProfileUpdatedUsers.Contains(this))
                {
                    UserProfileUpdatedUserDetails.UserProfileUpdatedUsers.Add(this);
                }
                if (UpdatedUserId != UserProfileUpdatedUserDetails.UserId)
                {
                    // Goes through UpdatedUserId's setter. The ids already match, so the reference
                    // is kept.
                    UpdatedUserId = UserProfileUpdatedUserDetails.UserId;
                }
            }
            else if (!_settingFK)
            {
                // Clears the key only when the reference was nulled outside UpdatedUserId's
                // setter.
                UpdatedUserId = null;
            }
        }
    
        /// <summary>
        /// Handler for changes to ListSetCreatedUsers. It points each added ListSet at this profile
        /// and detaches each removed one.
        /// </summary>
        private void FixupListSetCreatedUsers(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                // The foreach casts every item to ListSet, so a non-ListSet item in the event
                // throws InvalidCastException.
                foreach (ListSet item in e.NewItems)
                {
                    item.ListSetCreatedUserDetails = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (ListSet item in e.OldItems)
                {
                    // Clears only items that still point here. A ListSet already moved to another
                    // profile is removed from this collection but keeps its new creator.
                    if (ReferenceEquals(item.ListSetCreatedUserDetails, this))
                    {
                        item.ListSetCreatedUserDetails = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Same handler logic for ListSetUpdatedUsers and each ListSet's ListSetUpdatedUserDetails.
        /// </summary>
        private void FixupListSetUpdatedUsers(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ListSet item in e.NewItems)
                {
                    item.ListSetUpdatedUserDetails = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (ListSet item in e.OldItems)
                {
                    // The reference check leaves alone an item that has already been given another
                    // updater.
                    if (ReferenceEquals(item.ListSetUpdatedUserDetails, this))
                    {
                        item.ListSetUpdatedUserDetails = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Same handler logic for ListValueCreatedUsers and each ListValue's
        /// ListValueCreatedUserDetails.
        /// </summary>
        private void FixupListValueCreatedUsers(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ListValue item in e.NewItems)
                {
                    item.ListValueCreatedUserDetails = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (ListValue item in e.OldItems)
                {
                    if (ReferenceEquals(item.ListValueCreatedUserDetails, this))
                    {
                        item.ListValueCreatedUserDetails = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Same handler logic for ListValueUpdatedUsers and each ListValue's
        /// ListValueUpdatedUserDetails.
        /// </summary>
        private void FixupListValueUpdatedUsers(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ListValue item in e.NewItems)
                {
                    item.ListValueUpdatedUserDetails = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (ListValue item in e.OldItems)
                {
                    if (ReferenceEquals(item.ListValueUpdatedUserDetails, this))
                    {
                        item.ListValueUpdatedUserDetails = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Same handler logic for MenuCreatedUsers and each Menu's MenuCreatedUser.
        /// </summary>
        private void FixupMenuCreatedUsers(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Menu item in e.NewItems)
                {
                    item.MenuCreatedUser = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Menu item in e.OldItems)
                {
                    if (ReferenceEquals(item.MenuCreatedUser, this))
                    {
                        item.MenuCreatedUser = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Same handler logic for MenuUpdatedUsers and each Menu's MenuUpdatedUser.
        /// </summary>
        private void FixupMenuUpdatedUsers(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Menu item in e.NewItems)
                {
                    item.MenuUpdatedUser = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Menu item in e.OldItems)
                {
                    if (ReferenceEquals(item.MenuUpdatedUser, this))
                    {
                        item.MenuUpdatedUser = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Example: adding B to A.UserProfileCreatedUsers sets B.UserProfileCreatedUserDetails to
        /// A. B's fixup then finds B already in A's collection, so it adds nothing, and copies
        /// A.UserId into B.CreatedUserId.
        /// </summary>
        private void FixupUserProfileCreatedUsers(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (UserProfile item in e.NewItems)
                {
                    item.UserProfileCreatedUserDetails = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (UserProfile item in e.OldItems)
                {
                    if (ReferenceEquals(item.UserProfileCreatedUserDetails, this))
                    {
                        // Example: removing B from A's collection while B still points to A nulls
                        // B's reference. B's fixup then sets B.CreatedUserId to null, because the
                        // flag is false outside the key setter.
                        item.UserProfileCreatedUserDetails = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Mirrors FixupUserProfileCreatedUsers for the updater link. Each added profile ends up
        /// with this as its updater and this UserId in its UpdatedUserId.
        /// </summary>
        private void FixupUserProfileUpdatedUsers(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (UserProfile item in e.NewItems)
                {
                    item.UserProfileUpdatedUserDetails = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (UserProfile item in e.OldItems)
                {
                    if (ReferenceEquals(item.UserProfileUpdatedUserDetails, this))
                    {
                        // Nulling the reference here also nulls the removed profile's
                        // UpdatedUserId through its fixup.
                        item.UserProfileUpdatedUserDetails = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Both ends hold collections, so the handler adds or removes this profile in each
        /// ListValue's UserProfileUserRoles. The Contains checks keep either side from getting
        /// duplicates or removing an absent entry.
        /// </summary>
        private void FixupUserProfileUserRoles(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ListValue item in e.NewItems)
                {
                    if (!item.UserProfileUserRoles.Contains(this))
                    {
                        item.UserProfileUserRoles.Add(this);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (ListValue item in e.OldItems)
                {
                    if (item.UserProfileUserRoles.Contains(this))
                    {
                        item.UserProfileUserRoles.Remove(this);
                    }
                }
            }
        }

        #endregion
        #region Private Properties
    
        /// <summary>
        /// Shared by all three key setters and true only while one of them runs. The three
        /// reference fixups read it to decide whether clearing a reference also clears its key.
        /// </summary>
        private bool _settingFK = false;

        #endregion
    }
}
