/*
 * Defines an Entity Framework ObjectContext with four cached entity sets, a collection type that
 * ignores duplicate inserts and clears item by item, and a ListSet entity that keeps its
 * relationships consistent from both sides. Setting a navigation reference stores the new object
 * and then runs a fixup method. That method moves this ListSet between the related objects'
 * back-collections and copies the related key into the matching foreign-key property. Setting a
 * foreign-key value raises the _settingFK flag, drops any reference that no longer matches, and
 * stops the fixup from clearing the new key. Collection properties subscribe to FixupCollection
 * change events, so adding or removing a ListValue sets or clears that item's back-reference to
 * this ListSet.
 */
using System; 
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data.EntityClient; 
using System.Data.Objects; 
using System.Data.Objects.DataClasses; 
using System.Linq; 
using System.Collections.Generic;

namespace BELLERO.FenleLioModel
{
    #region Contexts

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public class BELLEROEntities : ObjectContext
    {
        /// <summary>
        /// The "name=" form makes Entity Framework look up a connection string with this name in
        /// the application configuration; the parameterless constructor passes it.
        /// </summary>
        public const string ConnectionString = "name=BELLEROEntities";
        /// <summary>
        /// Every constructor passes this container name, and the set names given to CreateObjectSet
        /// below are resolved within it.
        /// </summary>
        public const string ContainerName = "BELLEROEntities";

        #region Constructors
    
        /// <summary>
        /// Initialize a new BELLEROEntities object.
        /// </summary>
        public BELLEROEntities()
            : base(ConnectionString, ContainerName)
        {
            // Each constructor turns on lazy loading, so related entities can be fetched when a
            // navigation property is first read.
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// Initialize a new BELLEROEntities object.
        /// </summary>
        public BELLEROEntities(string connectionString)
            : base(connectionString, ContainerName)
        {
            // Same lazy-loading setting as the parameterless constructor; only the source of the
            // connection differs.
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// Initialize a new BELLEROEntities object.
        /// </summary>
        public BELLEROEntities(EntityConnection connection)
            : base(connection, ContainerName)
        {
            // The caller supplies an already built EntityConnection, and lazy loading is enabled
            // as in the other constructors.
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        #endregion
        #region ObjectSet Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        private ObjectSet<ListSet> _listSets;
        public ObjectSet<ListSet> ListSets
        {
            get
            {

                // The set is created on first read and cached in the field, so every later read
                // returns the same ObjectSet instance; the string must match an entity set name in
                // the container.
                return _listSets  ?? (_listSets = this.CreateObjectSet<ListSet>("ListSets"));
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        private ObjectSet<ListValue> _listValues;
        public ObjectSet<ListValue> ListValues
        {
            get
            {

                // Same create-once caching as ListSets.
                return _listValues  ?? (_listValues = this.CreateObjectSet<ListValue>("ListValues"));
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        private ObjectSet<Menu> _menus;
        public ObjectSet<Menu> Menus
        {
            get
            {

                return _menus  ?? (_menus = this.CreateObjectSet<Menu>("Menus"));
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        private ObjectSet<UserProfile> _userProfiles;
        public ObjectSet<UserProfile> UserProfiles
        {
            get
            {

                return _userProfiles  ?? (_userProfiles = this.CreateObjectSet<UserProfile>("UserProfiles"));
            }
        }

        #endregion

    }
    #endregion

    #region Entities

    /// <summary>
    /// FixupCollection is an ObservableCollection that is used for the collection
    /// properties on POCO classes that contain relationships.
    /// The purpose of this class is to automatically fix-up the 
    /// corresponding reference properties on the related object(s).  
    /// </summary>
    /// <typeparam name="T">The type of object rbeing contained in 
    /// the collection</typeparam>
    public class FixupCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Clears the items in the collection in a way that is 
        /// consistent with all the relationship requirements of the
        /// parent object type.
        /// </summary>
        protected override void ClearItems()
        {
            // The items are copied first because Remove changes the collection while it is being
            // walked. Removing them one at a time raises a Remove notification with each item in
            // OldItems instead of a single Reset, which lets handlers such as FixupListValues
            // clear the back-references.
            var itemsToRemove =
              new List<T>(this);

            itemsToRemove.ForEach(t => Remove(t));
        }

        /// <summary>
        /// Inserts an item in the collection at the specified index
        /// in a way that is consistent with all the relationship
        /// requirements of the parent object type.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        protected override void InsertItem(int index, T item)
        {
            // An item already present (by Equals) is silently skipped and raises no event. This
            // keeps the two ends of a relationship from adding each other again and again during
            // fixup.
            if (!this.Contains(item))
            {
                base.InsertItem(index, item);
            }
        }
    }

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public class ListSet
    {
        #region Private Nullable Members
            /// <summary>
            /// Backing fields for the three foreign keys. They are not auto-properties because
            /// their setters must also reconcile the matching navigation reference.
            /// </summary>
            private int? _listSetTypeCode;
                private int? _createdUserId;
                private int? _updatedUserId;
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// There are no comments for ListSetId in the schema.
        /// </summary>
        public virtual int ListSetId
        {
            get;
            set;
        }

        /// <summary>
        /// There are no comments for ListSetName in the schema.
        /// </summary>
        public virtual string ListSetName
        {
            get;
            set;
        }

        /// <summary>
        /// There are no comments for IsEnum_Ind in the schema.
        /// </summary>
        public virtual bool? IsEnum_Ind
        {
            get;
            set;
        }

        /// <summary>
        /// There are no comments for ListSetTypeCode in the schema.
        /// </summary>
        public virtual int? ListSetTypeCode
        {
            get
            {
                return _listSetTypeCode;
            }
            set
            {
                try
                {
                    // The flag is raised before any change. If clearing the reference below
                    // triggers FixupListSetTypeDetails, its else branch then does not reset this
                    // key to null. The finally block lowers the flag even if the fixup throws.
                    _settingFK = true;
                    if (_listSetTypeCode != value)
                    {
                        // The reference is kept only when it still agrees with the new key.
                        // Example: the details object has ListValueId 5 and the key is set to 7.
                        // The reference is cleared, this ListSet leaves that ListValue's
                        // ListSetTypes, and the key becomes 7. Setting 5 instead would keep the
                        // reference.
                        if (ListSetTypeDetails != null && ListSetTypeDetails.ListValueId != value)
                        {
                            ListSetTypeDetails = null;
                        }
                        // Assigning the value already stored skips this whole block, including the
                        // reference check.
                        _listSetTypeCode = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }

        /// <summary>
        /// There are no comments for CreatedUserId in the schema.
        /// </summary>
        public virtual int? CreatedUserId
        {
            get
            {
                return _createdUserId;
            }
            set
            {
                try
                {
                    _settingFK = true;
                    if (_createdUserId != value)
                    {
                        // Same rule as ListSetTypeCode, compared against the creating user's
                        // UserId.
                        if (ListSetCreatedUserDetails != null && ListSetCreatedUserDetails.UserId != value)
                        {
                            ListSetCreatedUserDetails = null;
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

        /// <summary>
        /// There are no comments for DateCreated in the schema.
        /// </summary>
        public virtual DateTime? DateCreated
        {
            get;
            set;
        }

        /// <summary>
        /// There are no comments for UpdatedUserId in the schema.
        /// </summary>
        public virtual int? UpdatedUserId
        {
            get
            {
                return _updatedUserId;
            }
            set
            {
                try
                {
                    _settingFK = true;
                    if (_updatedUserId != value)
                    {
                        // Same rule again, applied to the updating user.
                        if (ListSetUpdatedUserDetails != null && ListSetUpdatedUserDetails.UserId != value)
                        {
                            ListSetUpdatedUserDetails = null;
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

        /// <summary>
        /// There are no comments for DateUpdated in the schema.
        /// </summary>
        public virtual DateTime? DateUpdated
        {
            get;
            set;
        }

        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        private ListValue _listSetTypeDetails;
        public virtual ListValue ListSetTypeDetails
        {
            get
            {
                return _listSetTypeDetails;
            }
            set
            {
                // Assigning the same object again does nothing. This ends the back-and-forth
                // between this setter and the fixup code of the related object's collection.
                if (!ReferenceEquals(_listSetTypeDetails, value))
                {
                    var previousValue = _listSetTypeDetails;
                    // The field is updated before the fixup runs because the fixup reads the
                    // property to find the new related object and receives only the old one as an
                    // argument.
                    _listSetTypeDetails = value;
                    FixupListSetTypeDetails(previousValue);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        private UserProfile _listSetCreatedUserDetails;
        public virtual UserProfile ListSetCreatedUserDetails
        {
            get
            {
                return _listSetCreatedUserDetails;
            }
            set
            {
                if (!ReferenceEquals(_listSetCreatedUserDetails, value))
                {
                    var previousValue = _listSetCreatedUserDetails;
                    _listSetCreatedUserDetails = value;
                    FixupListSetCreatedUserDetails(previousValue);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        private UserProfile _listSetUpdatedUserDetails;
        public virtual UserProfile ListSetUpdatedUserDetails
        {
            get
            {
                return _listSetUpdatedUserDetails;
            }
            set
            {
                if (!ReferenceEquals(_listSetUpdatedUserDetails, value))
                {
                    var previousValue = _listSetUpdatedUserDetails;
                    _listSetUpdatedUserDetails = value;
                    FixupListSetUpdatedUserDetails(previousValue);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        private ICollection<ListValue> _listValues;
        public virtual ICollection<ListValue> ListValues
        {
            get
            {
                // The collection is created on first read with FixupListValues attached. Callers
                // never get null, and every add or remove made through it updates the item's
                // ListSetDetails.
                if (_listValues == null)
                {
                    var newCollection = new FixupCollection<ListValue>();
                    newCollection.CollectionChanged += FixupListValues;
                    _listValues = newCollection;
                }
                return _listValues;
            }
            set
            {
                if (!ReferenceEquals(_listValues, value))
                {
                    // Only a FixupCollection has its handler moved. Any other ICollection assigned
                    // here is stored as is, and its changes are not observed. Items already inside
                    // an assigned collection are not fixed up; only later changes are.
                    var previousValue = _listValues as FixupCollection<ListValue>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupListValues;
                    }
                    _listValues = value;
                    var newValue = value as FixupCollection<ListValue>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupListValues;
                    }
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        private ICollection<ListValue> _otherListSets;
        public virtual ICollection<ListValue> OtherListSets
        {
            get
            {
                // Created lazily like ListValues, but its handler keeps each item's
                // OtherListSetDetails in step instead.
                if (_otherListSets == null)
                {
                    var newCollection = new FixupCollection<ListValue>();
                    newCollection.CollectionChanged += FixupOtherListSets;
                    _otherListSets = newCollection;
                }
                return _otherListSets;
            }
            set
            {
                if (!ReferenceEquals(_otherListSets, value))
                {
                    var previousValue = _otherListSets as FixupCollection<ListValue>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupOtherListSets;
                    }
                    _otherListSets = value;
                    var newValue = value as FixupCollection<ListValue>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupOtherListSets;
                    }
                }
            }
        }

        #endregion

        #region Association Fixup
    
        /// <summary>
        /// True only while one of the foreign-key setters is running. The fixup methods read it to
        /// tell a key change apart from a plain reference being cleared.
        /// </summary>
        private bool _settingFK = false;
    
        private void FixupListSetTypeDetails(ListValue previousValue)
        {
            // The old ListValue stops listing this ListSet. The Contains guard avoids a needless
            // Remove when the other side has already detached it.
            if (previousValue != null && previousValue.ListSetTypes.Contains(this))
            {
                previousValue.ListSetTypes.Remove(this);
            }
    
            if (ListSetTypeDetails != null)
            {
                // The guard stops the back-collection from receiving this ListSet a second time
                // and from running its change handler again.
                if (!ListSetTypeDetails.ListSetTypes.Contains(this))
                {
                    ListSetTypeDetails.ListSetTypes.Add(this);
                }
    
                // The related key is copied into the foreign key. Because the two values then
                // agree, the key setter's own check leaves the reference in place.
                if (ListSetTypeCode != ListSetTypeDetails.ListValueId)
                {
                    ListSetTypeCode = ListSetTypeDetails.ListValueId;
                }
            }
            else if (!_settingFK)
            {
                // Reached only when the reference is cleared directly, outside a key setter. A
                // null reference then means no related row, so the key is cleared as well.
                ListSetTypeCode = null;
            }
        }
    
        /// <summary>
        /// Follows the same three steps as FixupListSetTypeDetails, applied to the creating user
        /// and its ListSetCreatedUsers collection.
        /// </summary>
        private void FixupListSetCreatedUserDetails(UserProfile previousValue)
        {
            if (previousValue != null && previousValue.ListSetCreatedUsers.Contains(this))
            {
                previousValue.ListSetCreatedUsers.Remove(this);
            }
    
            if (ListSetCreatedUserDetails != null)
            {
                if (!ListSetCreatedUserDetails.ListSetCreatedUsers.Contains(this))
                {
                    ListSetCreatedUserDetails.ListSetCreatedUsers.Add(this);
                }
    
                if (CreatedUserId != ListSetCreatedUserDetails.UserId)
                {
                    CreatedUserId = ListSetCreatedUserDetails.UserId;
                }
            }
            else if (!_settingFK)
            {
                CreatedUserId = null;
            }
        }
    
        /// <summary>
        /// Follows the same three steps, applied to the updating user and its ListSetUpdatedUsers
        /// collection.
        /// </summary>
        private void FixupListSetUpdatedUserDetails(UserProfile previousValue)
        {
            if (previousValue != null && previousValue.ListSetUpdatedUsers.Contains(this))
            {
                previousValue.ListSetUpdatedUsers.Remove(this);
            }
    
            if (ListSetUpdatedUserDetails != null)
            {
                if (!ListSetUpdatedUserDetails.ListSetUpdatedUsers.Contains(this))
                {
                    ListSetUpdatedUserDetails.ListSetUpdatedUsers.Add(this);
                }
    
                if (UpdatedUserId != ListSetUpdatedUserDetails.UserId)
                {
                    UpdatedUserId = ListSetUpdatedUserDetails.UserId;
                }
            }
            else if (!_settingFK)
            {
                UpdatedUserId = null;
            }
        }
    
        /// <summary>
        /// Handles changes to ListValues. NewItems and OldItems are null for events that carry no
        /// items, hence the null checks. Added items point their ListSetDetails at this ListSet.
        /// </summary>
        private void FixupListValues(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ListValue item in e.NewItems)
                {
                    item.ListSetDetails = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (ListValue item in e.OldItems)
                {
                    // A removed item is cleared only if it still points here. An item that has
                    // already been moved to another ListSet keeps its new parent.
                    if (ReferenceEquals(item.ListSetDetails, this))
                    {
                        item.ListSetDetails = null;
                    }
                }
            }
        }
    
        /// <summary>
        /// Works like FixupListValues, but sets or clears OtherListSetDetails for items in
        /// OtherListSets.
        /// </summary>
        private void FixupOtherListSets(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ListValue item in e.NewItems)
                {
                    item.OtherListSetDetails = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (ListValue item in e.OldItems)
                {
                    // The same ownership check as in FixupListValues, so a reassigned item is left
                    // alone.
                    if (ReferenceEquals(item.OtherListSetDetails, this))
                    {
                        item.OtherListSetDetails = null;
                    }
                }
            }
        }

        #endregion
    }

    #endregion
}
