/*
 * Holds one list entry's scalar values and keeps its object references, foreign-key ids and
 * inverse collections consistent with related ListSet, ListValue, Menu and UserProfile objects in
 * memory. Each id setter drops a navigation reference whose key no longer matches. Each reference
 * setter calls a matching Fixup method that moves this object from the old owner's inverse
 * collection to the new owner's and copies the new owner's key into the id. Collection properties
 * are created lazily as FixupCollection instances whose CollectionChanged events run the
 * collection fixups, which set or clear the back reference on each added or removed item, or
 * mirror membership for the two many-to-many sets. The private _settingFK flag is raised inside
 * every id setter and tells the reference fixups not to null the id that setter is about to store.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace BELLERO.FenleLioModel
{
    /// <summary>
    /// Entity with nullable foreign keys to a list set, a second list set, a status list value,
    /// another list value and two user profiles, each paired with a navigation reference, plus
    /// inverse collections of objects that point back at this one. Every member is virtual, so a
    /// subclass can override any accessor, including the setters that trigger fixups.
    /// </summary>
    public class ListValue
    {
        #region Primitive Properties
    
        /// <summary>
        /// Plain key with no side effects: changing it does not update ListValueStatusCode or
        /// OtherListValueId already copied into other ListValue objects, because no fixup runs
        /// here.
        /// </summary>
        public virtual int ListValueId
        {
            get { return _listValueId; }
            set { _listValueId = value; }
        }
        private int _listValueId;
    
        public virtual string ListValueName
        {
            get { return _listValueName; }
            set { _listValueName = value; }
        }
        private string _listValueName;
    
        /// <summary>
        /// If ListSetDetails points at a set with a different key, including when null is assigned,
        /// that reference is dropped, so id and reference never disagree. Example: details has
        /// ListSetId 5 and 7 is assigned. The reference becomes null, and FixupListSetDetails
        /// removes this from that set's ListValues. Because _settingFK is true, the fixup leaves
        /// the id alone, and then _listSetId becomes 7. Assigning the current value changes nothing
        /// beyond toggling the flag.
        /// </summary>
        public virtual int? ListSetId
        {
            get { return _listSetId; }
            set
            {
                try
                {
                    // The flag must be up before the reference is cleared below. Otherwise
                    // FixupListSetDetails would re-enter this setter to write null into the id
                    // that is being replaced.
                    _settingFK = true;
                    if (_listSetId != value)
                    {
                        if (ListSetDetails != null && ListSetDetails.ListSetId != value)
                        {
                            ListSetDetails = null;
                        }
                        _listSetId = value;
                    }
                }
                finally
                {
                    // Resetting in finally keeps the flag from staying raised if a fixup throws.
                    // It is set to false rather than restored, so a nested id setter also ends the
                    // guard for its caller.
                    _settingFK = false;
                }
            }
        }
        private int? _listSetId;
    
        /// <summary>
        /// Ordering value with no side effects; nothing in this class sorts by it or keeps it
        /// unique.
        /// </summary>
        public virtual int? ListOrder
        {
            get { return _listOrder; }
            set { _listOrder = value; }
        }
        private int? _listOrder;
    
        /// <summary>
        /// Compared against the status object's ListValueId, so this holds the key of another
        /// ListValue acting as status. It follows the same clearing rule as ListSetId, and
        /// FixupListValueStatusDetails relies on it.
        /// </summary>
        public virtual int? ListValueStatusCode
        {
            get { return _listValueStatusCode; }
            set
            {
                try
                {
                    _settingFK = true;
                    if (_listValueStatusCode != value)
                    {
                        if (ListValueStatusDetails != null && ListValueStatusDetails.ListValueId != value)
                        {
                            ListValueStatusDetails = null;
                        }
                        _listValueStatusCode = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }
        private int? _listValueStatusCode;
    
        public virtual string ListValueAlternateName
        {
            get { return _listValueAlternateName; }
            set { _listValueAlternateName = value; }
        }
        private string _listValueAlternateName;
    
        public virtual string OriginalId
        {
            get { return _originalId; }
            set { _originalId = value; }
        }
        private string _originalId;
    
        /// <summary>
        /// Works like ListSetId but guards the second ListSet reference, OtherListSetDetails, whose
        /// owner keeps this row in OtherListSets rather than ListValues.
        /// </summary>
        public virtual int? OtherListSetId
        {
            get { return _otherListSetId; }
            set
            {
                try
                {
                    _settingFK = true;
                    if (_otherListSetId != value)
                    {
                        if (OtherListSetDetails != null && OtherListSetDetails.ListSetId != value)
                        {
                            OtherListSetDetails = null;
                        }
                        _otherListSetId = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }
        private int? _otherListSetId;
    
        /// <summary>
        /// Keyed by the referenced row's ListValueId. A mismatch drops OtherListValueDetails, and
        /// through FixupOtherListValueDetails removes this from that row's OtherListValues, before
        /// the new id is stored.
        /// </summary>
        public virtual int? OtherListValueId
        {
            get { return _otherListValueId; }
            set
            {
                try
                {
                    _settingFK = true;
                    if (_otherListValueId != value)
                    {
                        if (OtherListValueDetails != null && OtherListValueDetails.ListValueId != value)
                        {
                            OtherListValueDetails = null;
                        }
                        _otherListValueId = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }
        private int? _otherListValueId;
    
        /// <summary>
        /// Keyed by UserProfile.UserId. A mismatch drops ListValueCreatedUserDetails, and so
        /// removes this from that user's ListValueCreatedUsers, before the new id is stored.
        /// </summary>
        public virtual int? CreatedUserId
        {
            get { return _createdUserId; }
            set
            {
                try
                {
                    _settingFK = true;
                    if (_createdUserId != value)
                    {
                        if (ListValueCreatedUserDetails != null && ListValueCreatedUserDetails.UserId != value)
                        {
                            ListValueCreatedUserDetails = null;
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
        private int? _createdUserId;
    
        /// <summary>
        /// Nothing in this class stamps DateCreated or DateUpdated; callers assign them alongside
        /// CreatedUserId and UpdatedUserId.
        /// </summary>
        public virtual DateTime? DateCreated
        {
            get { return _dateCreated; }
            set { _dateCreated = value; }
        }
        private DateTime? _dateCreated;
    
        /// <summary>
        /// Same rule as CreatedUserId, applied to ListValueUpdatedUserDetails and the user's
        /// ListValueUpdatedUsers collection.
        /// </summary>
        public virtual int? UpdatedUserId
        {
            get { return _updatedUserId; }
            set
            {
                try
                {
                    _settingFK = true;
                    if (_updatedUserId != value)
                    {
                        if (ListValueUpdatedUserDetails != null && ListValueUpdatedUserDetails.UserId != value)
                        {
                            ListValueUpdatedUserDetails = null;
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
        private int? _updatedUserId;
    
        public virtual DateTime? DateUpdated
        {
            get { return _dateUpdated; }
            set { _dateUpdated = value; }
        }
        private DateTime? _dateUpdated;

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// Built on first read, so the getter returns null only if null was stored and not yet
        /// replaced by this lazy path. The handler is attached at creation, so each ListSet added
        /// through this collection has its ListSetTypeDetails pointed here.
        /// </summary>
        public virtual ICollection<ListSet> ListSetTypes
        {
            get
            {
                if (_listSetTypes == null)
                {
                    var newCollection = new FixupCollection<ListSet>();
                    newCollection.CollectionChanged += FixupListSetTypes;
                    _listSetTypes = newCollection;
                }
                return _listSetTypes;
            }
            // Moves the fixup handler from the old collection to the new one only when each is a
            // FixupCollection; a plain ICollection gets no fixups at all. Items already inside the
            // assigned collection are not linked, because no change event fires for them.
            // Assigning null makes the next read create a fresh empty collection.
            set
            {
                if (!ReferenceEquals(_listSetTypes, value))
                {
                    var previousValue = _listSetTypes as FixupCollection<ListSet>;
                    if (previousValue != null)
                    {
                        // Unsubscribing matters, because otherwise later edits to the discarded
                        // collection would still relink or unlink its items against this object.
                        previousValue.CollectionChanged -= FixupListSetTypes;
                    }
                    _listSetTypes = value;
                    var newValue = value as FixupCollection<ListSet>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupListSetTypes;
                    }
                }
            }
        }
        private ICollection<ListSet> _listSetTypes;
    
        /// <summary>
        /// The new reference is stored before the fixup runs, because the fixup reads
        /// ListSetDetails for the new owner and receives the old one as its argument. The
        /// ReferenceEquals test makes reassigning the same object a no-op, so any inverse update
        /// that assigns the same object back ends here.
        /// </summary>
        public virtual ListSet ListSetDetails
        {
            get { return _listSetDetails; }
            set
            {
                if (!ReferenceEquals(_listSetDetails, value))
                {
                    var previousValue = _listSetDetails;
                    _listSetDetails = value;
                    FixupListSetDetails(previousValue);
                }
            }
        }
        private ListSet _listSetDetails;
    
        /// <summary>
        /// Second, independent link to a ListSet, paired with OtherListSetId and maintained by
        /// FixupOtherListSetDetails.
        /// </summary>
        public virtual ListSet OtherListSetDetails
        {
            get { return _otherListSetDetails; }
            set
            {
                if (!ReferenceEquals(_otherListSetDetails, value))
                {
                    var previousValue = _otherListSetDetails;
                    _otherListSetDetails = value;
                    FixupOtherListSetDetails(previousValue);
                }
            }
        }
        private ListSet _otherListSetDetails;
    
        /// <summary>
        /// Inverse of ListValueStatusDetails: other ListValue objects whose status is this one. It
        /// uses the same lazy creation and handler swap as ListSetTypes.
        /// </summary>
        public virtual ICollection<ListValue> ListValueStatuses
        {
            get
            {
                if (_listValueStatuses == null)
                {
                    var newCollection = new FixupCollection<ListValue>();
                    newCollection.CollectionChanged += FixupListValueStatuses;
                    _listValueStatuses = newCollection;
                }
                return _listValueStatuses;
            }
            set
            {
                if (!ReferenceEquals(_listValueStatuses, value))
                {
                    var previousValue = _listValueStatuses as FixupCollection<ListValue>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupListValueStatuses;
                    }
                    _listValueStatuses = value;
                    var newValue = value as FixupCollection<ListValue>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupListValueStatuses;
                    }
                }
            }
        }
        private ICollection<ListValue> _listValueStatuses;
    
        /// <summary>
        /// A ListValue may point at itself here. The fixup then adds this to its own
        /// ListValueStatuses, and if that Add raises CollectionChanged, the handler assigns the
        /// same reference, which stops at the ReferenceEquals test. After that, ListValueStatusCode
        /// is set to its own ListValueId.
        /// </summary>
        public virtual ListValue ListValueStatusDetails
        {
            get { return _listValueStatusDetails; }
            set
            {
                if (!ReferenceEquals(_listValueStatusDetails, value))
                {
                    var previousValue = _listValueStatusDetails;
                    _listValueStatusDetails = value;
                    FixupListValueStatusDetails(previousValue);
                }
            }
        }
        private ListValue _listValueStatusDetails;
    
        /// <summary>
        /// Inverse of OtherListValueDetails. Adding a ListValue here points its
        /// OtherListValueDetails at this object, and removing it clears that link only if it still
        /// points here.
        /// </summary>
        public virtual ICollection<ListValue> OtherListValues
        {
            get
            {
                if (_otherListValues == null)
                {
                    var newCollection = new FixupCollection<ListValue>();
                    newCollection.CollectionChanged += FixupOtherListValues;
                    _otherListValues = newCollection;
                }
                return _otherListValues;
            }
            set
            {
                if (!ReferenceEquals(_otherListValues, value))
                {
                    var previousValue = _otherListValues as FixupCollection<ListValue>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupOtherListValues;
                    }
                    _otherListValues = value;
                    var newValue = value as FixupCollection<ListValue>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupOtherListValues;
                    }
                }
            }
        }
        private ICollection<ListValue> _otherListValues;
    
        /// <summary>
        /// Paired with OtherListValueId and the target's OtherListValues, and kept in step by
        /// FixupOtherListValueDetails.
        /// </summary>
        public virtual ListValue OtherListValueDetails
        {
            get { return _otherListValueDetails; }
            set
            {
                if (!ReferenceEquals(_otherListValueDetails, value))
                {
                    var previousValue = _otherListValueDetails;
                    _otherListValueDetails = value;
                    FixupOtherListValueDetails(previousValue);
                }
            }
        }
        private ListValue _otherListValueDetails;
    
        /// <summary>
        /// Paired with CreatedUserId and the user's ListValueCreatedUsers collection. Assigning a
        /// user copies its UserId into CreatedUserId, and assigning null directly nulls
        /// CreatedUserId.
        /// </summary>
        public virtual UserProfile ListValueCreatedUserDetails
        {
            get { return _listValueCreatedUserDetails; }
            set
            {
                if (!ReferenceEquals(_listValueCreatedUserDetails, value))
                {
                    var previousValue = _listValueCreatedUserDetails;
                    _listValueCreatedUserDetails = value;
                    FixupListValueCreatedUserDetails(previousValue);
                }
            }
        }
        private UserProfile _listValueCreatedUserDetails;
    
        /// <summary>
        /// Paired with UpdatedUserId and the user's ListValueUpdatedUsers collection, with the same
        /// rules as ListValueCreatedUserDetails.
        /// </summary>
        public virtual UserProfile ListValueUpdatedUserDetails
        {
            get { return _listValueUpdatedUserDetails; }
            set
            {
                if (!ReferenceEquals(_listValueUpdatedUserDetails, value))
                {
                    var previousValue = _listValueUpdatedUserDetails;
                    _listValueUpdatedUserDetails = value;
                    FixupListValueUpdatedUserDetails(previousValue);
                }
            }
        }
        private UserProfile _listValueUpdatedUserDetails;
    
        /// <summary>
        /// Inverse of Menu.MenuLoggedStatusDetails. Adding a Menu here points that Menu at this
        /// object, and removing it clears the link only if it still points here.
        /// </summary>
        public virtual ICollection<Menu> MenuLoggedStatuses
        {
            get
            {
                if (_menuLoggedStatuses == null)
                {
                    var newCollection = new FixupCollection<Menu>();
                    newCollection.CollectionChanged += FixupMenuLoggedStatuses;
                    _menuLoggedStatuses = newCollection;
                }
                return _menuLoggedStatuses;
            }
            set
            {
                if (!ReferenceEquals(_menuLoggedStatuses, value))
                {
                    var previousValue = _menuLoggedStatuses as FixupCollection<Menu>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupMenuLoggedStatuses;
                    }
                    _menuLoggedStatuses = value;
                    var newValue = value as FixupCollection<Menu>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupMenuLoggedStatuses;
                    }
                }
            }
        }
        private ICollection<Menu> _menuLoggedStatuses;
    
        /// <summary>
        /// Inverse of Menu.MenuTargetDetails, with the same lazy creation, handler swap and add or
        /// remove rules as MenuLoggedStatuses.
        /// </summary>
        public virtual ICollection<Menu> MenuTargets
        {
            get
            {
                if (_menuTargets == null)
                {
                    var newCollection = new FixupCollection<Menu>();
                    newCollection.CollectionChanged += FixupMenuTargets;
                    _menuTargets = newCollection;
                }
                return _menuTargets;
            }
            set
            {
                if (!ReferenceEquals(_menuTargets, value))
                {
                    var previousValue = _menuTargets as FixupCollection<Menu>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupMenuTargets;
                    }
                    _menuTargets = value;
                    var newValue = value as FixupCollection<Menu>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupMenuTargets;
                    }
                }
            }
        }
        private ICollection<Menu> _menuTargets;
    
        /// <summary>
        /// Inverse of UserProfile.UserStatusDetails. Adding a user here makes this object that
        /// user's status.
        /// </summary>
        public virtual ICollection<UserProfile> UserStatuses
        {
            get
            {
                if (_userStatuses == null)
                {
                    var newCollection = new FixupCollection<UserProfile>();
                    newCollection.CollectionChanged += FixupUserStatuses;
                    _userStatuses = newCollection;
                }
                return _userStatuses;
            }
            set
            {
                if (!ReferenceEquals(_userStatuses, value))
                {
                    var previousValue = _userStatuses as FixupCollection<UserProfile>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupUserStatuses;
                    }
                    _userStatuses = value;
                    var newValue = value as FixupCollection<UserProfile>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupUserStatuses;
                    }
                }
            }
        }
        private ICollection<UserProfile> _userStatuses;
    
        /// <summary>
        /// Many-to-many with Menu. Unlike the one-to-many collections, its handler mirrors
        /// membership into each Menu's own MenuUserRoles collection instead of setting a single
        /// reference.
        /// </summary>
        public virtual ICollection<Menu> MenuUserRoles
        {
            get
            {
                if (_menuUserRoles == null)
                {
                    var newCollection = new FixupCollection<Menu>();
                    newCollection.CollectionChanged += FixupMenuUserRoles;
                    _menuUserRoles = newCollection;
                }
                return _menuUserRoles;
            }
            set
            {
                if (!ReferenceEquals(_menuUserRoles, value))
                {
                    var previousValue = _menuUserRoles as FixupCollection<Menu>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupMenuUserRoles;
                    }
                    _menuUserRoles = value;
                    var newValue = value as FixupCollection<Menu>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupMenuUserRoles;
                    }
                }
            }
        }
        private ICollection<Menu> _menuUserRoles;
    
        /// <summary>
        /// Many-to-many with UserProfile, mirrored into each user's UserProfileUserRoles collection
        /// in the same way as MenuUserRoles.
        /// </summary>
        public virtual ICollection<UserProfile> UserProfileUserRoles
        {
            get
            {
                if (_userProfileUserRoles == null)
                {
                    var newCollection = new FixupCollection<UserProfile>();
                    newCollection.CollectionChanged += FixupUserProfileUserRoles;
                    _userProfileUserRoles = newCollection;
                }
                return _userProfileUserRoles;
            }
            set
            {
                if (!ReferenceEquals(_userProfileUserRoles, value))
                {
                    var previousValue = _userProfileUserRoles as FixupCollection<UserProfile>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupUserProfileUserRoles;
                    }
                    _userProfileUserRoles = value;
                    var newValue = value as FixupCollection<UserProfile>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupUserProfileUserRoles;
                    }
                }
            }
        }
        private ICollection<UserProfile> _userProfileUserRoles;

        #endregion

        #region Association Fixup
    
        /// <summary>
        /// True only while one of the six id setters runs, and shared by all of them. The reference
        /// fixups test it so that clearing a reference from inside an id setter does not also null
        /// the id being set.
        /// </summary>
        private bool _settingFK = false;
    
        /// <summary>
        /// Runs after ListSetDetails has already changed. It leaves the old set's ListValues, joins
        /// the new set's ListValues, then copies the new set's key into ListSetId. Example: moving
        /// from set 3 to set 5 removes this from set 3's list and adds it to set 5's. It then sets
        /// ListSetId to 5 through the id setter, which keeps the reference because the keys now
        /// match.
        /// </summary>
        private void FixupListSetDetails(ListSet previousValue)
        {
            // The Contains guards make removal and addition idempotent, so a call that arrives
            // after the collection side has already moved this item changes nothing.
            if (previousValue != null && previousValue.ListValues.Contains(this))
            {
                previousValue.ListValues.Remove(this);
            }
    
            if (ListSetDetails != null)
            {
                if (!ListSetDetails.ListValues.Contains(this))
                {
                    ListSetDetails.ListValues.Add(this);
                }
                // Copied after joining the collection, so the id setter sees matching keys and
                // leaves the reference in place.
                if (ListSetId != ListSetDetails.ListSetId)
                {
                    ListSetId = ListSetDetails.ListSetId;
                }
            }
            else if (!_settingFK)
            {
                // Reached only when the reference was cleared directly. When an id setter cleared
                // it, that setter stores its own value next.
                ListSetId = null;
            }
        }
    
        /// <summary>
        /// Same three steps as FixupListSetDetails, but over the OtherListSets collection of the
        /// old and new set and the OtherListSetId key.
        /// </summary>
        private void FixupOtherListSetDetails(ListSet previousValue)
        {
            if (previousValue != null && previousValue.OtherListSets.Contains(this))
            {
                previousValue.OtherListSets.Remove(this);
            }
    
            if (OtherListSetDetails != null)
            {
                if (!OtherListSetDetails.OtherListSets.Contains(this))
                {
                    OtherListSetDetails.OtherListSets.Add(this);
                }
                if (OtherListSetId != OtherListSetDetails.ListSetId)
                {
                    OtherListSetId = OtherListSetDetails.ListSetId;
                }
            }
            else if (!_settingFK)
            {
                OtherListSetId = null;
            }
        }
    
        /// <summary>
        /// Same steps for the status link. The old and new status rows' ListValueStatuses
        /// collections are adjusted, and the key copied is the status row's ListValueId.
        /// </summary>
        private void FixupListValueStatusDetails(ListValue previousValue)
        {
            if (previousValue != null && previousValue.ListValueStatuses.Contains(this))
            {
                previousValue.ListValueStatuses.Remove(this);
            }
    
            if (ListValueStatusDetails != null)
            {
                if (!ListValueStatusDetails.ListValueStatuses.Contains(this))
                {
                    ListValueStatusDetails.ListValueStatuses.Add(this);
                }
                if (ListValueStatusCode != ListValueStatusDetails.ListValueId)
                {
                    ListValueStatusCode = ListValueStatusDetails.ListValueId;
                }
            }
            else if (!_settingFK)
            {
                ListValueStatusCode = null;
            }
        }
    
        /// <summary>
        /// Same steps for OtherListValueDetails, moving this between the old and new row's
        /// OtherListValues and copying that row's ListValueId into OtherListValueId.
        /// </summary>
        private void FixupOtherListValueDetails(ListValue previousValue)
        {
            if (previousValue != null && previousValue.OtherListValues.Contains(this))
            {
                previousValue.OtherListValues.Remove(this);
            }
    
            if (OtherListValueDetails != null)
            {
                if (!OtherListValueDetails.OtherListValues.Contains(this))
                {
                    OtherListValueDetails.OtherListValues.Add(this);
                }
                if (OtherListValueId != OtherListValueDetails.ListValueId)
                {
                    OtherListValueId = OtherListValueDetails.ListValueId;
                }
            }
            else if (!_settingFK)
            {
                OtherListValueId = null;
            }
        }
    
        /// <summary>
        /// Same steps against UserProfile.ListValueCreatedUsers, copying the user's UserId into
        /// CreatedUserId, or nulling it when the reference is cleared directly.
        /// </summary>
        private void FixupListValueCreatedUserDetails(UserProfile previousValue)
        {
            if (previousValue != null && previousValue.ListValueCreatedUsers.Contains(this))
            {
                previousValue.ListValueCreatedUsers.Remove(this);
            }
    
            if (ListValueCreatedUserDetails != null)
            {
                if (!ListValueCreatedUserDetails.ListValueCreatedUsers.Contains(this))
                {
                    ListValueCreatedUserDetails.ListValueCreatedUsers.Add(this);
                }
                if (CreatedUserId != ListValueCreatedUserDetails.UserId)
                {
                    CreatedUserId = ListValueCreatedUserDetails.UserId;
                }
            }
            else if (!_settingFK)
            {
                CreatedUserId = null;
            }
        }
    
        /// <summary>
        /// Same steps against UserProfile.ListValueUpdatedUsers, copying the user's UserId into
        /// UpdatedUserId, or nulling it when the reference is cleared directly.
        /// </summary>
        private void FixupListValueUpdatedUserDetails(UserProfile previousValue)
        {
            if (previousValue != null && previousValue.ListValueUpdatedUsers.Contains(this))
            {
                previousValue.ListValueUpdatedUsers.Remove(this);
            }
    
            if (ListValueUpdatedUserDetails != null)
            {
                if (!ListValueUpdatedUserDetails.ListValueUpdatedUsers.Contains(this))
                {
                    ListValueUpdatedUserDetails.ListValueUpdatedUsers.Add(this);
                }
                if (UpdatedUserId != ListValueUpdatedUserDetails.UserId)
                {
                    UpdatedUserId = ListValueUpdatedUserDetails.UserId;
                }
            }
            else if (!_settingFK)
            {
                UpdatedUserId = null;
            }
        }

        /// <summary>
        /// CollectionChanged handler for ListSetTypes: each added ListSet gets ListSetTypeDetails
        /// set to this, and each removed one loses it. The foreach casts every item to ListSet, so
        /// an item of another type throws InvalidCastException. An event with both NewItems and
        /// OldItems, such as a replace, links the new items before unlinking the old.
        /// </summary>
        private void FixupListSetTypes(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ListSet item in e.NewItems)
                {
                    item.ListSetTypeDetails = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (ListSet item in e.OldItems)
                {
                    // Clears only when the item still points here, so an item already moved to
                    // another owner before this removal event keeps its new owner.
                    if (ReferenceEquals(item.ListSetTypeDetails, this))
                    {
                        item.ListSetTypeDetails = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Added rows take this object as their status through the ListValueStatusDetails setter.
        /// Its fixup also updates their ListValueStatusCode and removes them from their previous
        /// status row's collection.
        /// </summary>
        private void FixupListValueStatuses(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ListValue item in e.NewItems)
                {
                    item.ListValueStatusDetails = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (ListValue item in e.OldItems)
                {
                    // The same ReferenceEquals guard as in FixupListSetTypes: a row already
                    // reassigned to another status keeps it.
                    if (ReferenceEquals(item.ListValueStatusDetails, this))
                    {
                        item.ListValueStatusDetails = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Mirrors FixupListValueStatuses for the OtherListValueDetails link. Added rows point
        /// here, and removed rows are cleared only if they still point here.
        /// </summary>
        private void FixupOtherListValues(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ListValue item in e.NewItems)
                {
                    item.OtherListValueDetails = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (ListValue item in e.OldItems)
                {
                    if (ReferenceEquals(item.OtherListValueDetails, this))
                    {
                        item.OtherListValueDetails = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Sets or clears each Menu's MenuLoggedStatusDetails. The Menu setter runs on each
        /// assignment, and a removed Menu that now points elsewhere is left untouched.
        /// </summary>
        private void FixupMenuLoggedStatuses(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Menu item in e.NewItems)
                {
                    item.MenuLoggedStatusDetails = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Menu item in e.OldItems)
                {
                    if (ReferenceEquals(item.MenuLoggedStatusDetails, this))
                    {
                        item.MenuLoggedStatusDetails = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Sets or clears each Menu's MenuTargetDetails, following the same rules as
        /// FixupMenuLoggedStatuses.
        /// </summary>
        private void FixupMenuTargets(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Menu item in e.NewItems)
                {
                    item.MenuTargetDetails = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Menu item in e.OldItems)
                {
                    if (ReferenceEquals(item.MenuTargetDetails, this))
                    {
                        item.MenuTargetDetails = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Sets or clears each UserProfile's UserStatusDetails, following the same rules as the
        /// other one-to-many handlers.
        /// </summary>
        private void FixupUserStatuses(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (UserProfile item in e.NewItems)
                {
                    item.UserStatusDetails = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (UserProfile item in e.OldItems)
                {
                    if (ReferenceEquals(item.UserStatusDetails, this))
                    {
                        item.UserStatusDetails = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Keeps both sides of the Menu pairing: each Menu added here gets this object in its
        /// MenuUserRoles, and each removed Menu loses it. The Contains checks make each step a
        /// no-op when the other side already holds, or already lacks, this object, so mutual
        /// updates settle after one round.
        /// </summary>
        private void FixupMenuUserRoles(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Menu item in e.NewItems)
                {
                    if (!item.MenuUserRoles.Contains(this))
                    {
                        item.MenuUserRoles.Add(this);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Menu item in e.OldItems)
                {
                    if (item.MenuUserRoles.Contains(this))
                    {
                        item.MenuUserRoles.Remove(this);
                    }
                }
            }
        }
    
        /// <summary>
        /// Keeps both sides of the UserProfile pairing through each user's UserProfileUserRoles
        /// collection. The Contains checks make repeated adds or removes no-ops, so a user is never
        /// listed twice and an absent entry is never removed.
        /// </summary>
        private void FixupUserProfileUserRoles(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (UserProfile item in e.NewItems)
                {
                    if (!item.UserProfileUserRoles.Contains(this))
                    {
                        item.UserProfileUserRoles.Add(this);
                    }
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (UserProfile item in e.OldItems)
                {
                    if (item.UserProfileUserRoles.Contains(this))
                    {
                        item.UserProfileUserRoles.Remove(this);
                    }
                }
            }
        }

        #endregion
    }
}
