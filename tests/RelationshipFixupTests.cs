/*
 * Checks the fixup the model's entity classes do in memory, with no context involved: setting a
 * reference, changing a key, or adding to, removing from and clearing an inverse collection must
 * leave reference, key and both collections in agreement. Relations lists the one-to-many
 * relations as names, each theory runs once per row, and Relation reaches the properties by
 * reflection. CollectionView lets the tests treat any typed collection as ICollection<object>. The
 * last test checks the same mirroring on the many-to-many role collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELLERO.FenleLioModel;
using Xunit;

namespace BELLERO.Tests
{
    /// <summary>
    /// The fixup rules, run over every one-to-many relation of the four entities:
    /// dependent type, key property, reference property, principal type, principal's inverse collection.
    /// </summary>
    public class RelationshipFixupTests
    {
        /// <summary>
        /// Several rows relate a type to itself, such as Menu's parent and ListValue's status, so
        /// both sides of those cases are instances of one type.
        /// </summary>
        public static IEnumerable<object[]> Relations()
        {
            yield return new object[] { "ListSet", "ListSetTypeCode", "ListSetTypeDetails", "ListValue", "ListSetTypes" };
            yield return new object[] { "ListSet", "CreatedUserId", "ListSetCreatedUserDetails", "UserProfile", "ListSetCreatedUsers" };
            yield return new object[] { "ListSet", "UpdatedUserId", "ListSetUpdatedUserDetails", "UserProfile", "ListSetUpdatedUsers" };
            yield return new object[] { "ListValue", "ListSetId", "ListSetDetails", "ListSet", "ListValues" };
            yield return new object[] { "ListValue", "OtherListSetId", "OtherListSetDetails", "ListSet", "OtherListSets" };
            yield return new object[] { "ListValue", "ListValueStatusCode", "ListValueStatusDetails", "ListValue", "ListValueStatuses" };
            yield return new object[] { "ListValue", "OtherListValueId", "OtherListValueDetails", "ListValue", "OtherListValues" };
            yield return new object[] { "ListValue", "CreatedUserId", "ListValueCreatedUserDetails", "UserProfile", "ListValueCreatedUsers" };
            yield return new object[] { "ListValue", "UpdatedUserId", "ListValueUpdatedUserDetails", "UserProfile", "ListValueUpdatedUsers" };
            yield return new object[] { "Menu", "ParentMenuId", "ParentMenuDetails", "Menu", "ParentMenus" };
            yield return new object[] { "Menu", "MenuTargetCode", "MenuTargetDetails", "ListValue", "MenuTargets" };
            yield return new object[] { "Menu", "MenuLoggedStatusCode", "MenuLoggedStatusDetails", "ListValue", "MenuLoggedStatuses" };
            yield return new object[] { "Menu", "CreatedUserId", "MenuCreatedUser", "UserProfile", "MenuCreatedUsers" };
            yield return new object[] { "Menu", "UpdatedUserId", "MenuUpdatedUser", "UserProfile", "MenuUpdatedUsers" };
            yield return new object[] { "UserProfile", "UserStatusCode", "UserStatusDetails", "ListValue", "UserStatuses" };
            yield return new object[] { "UserProfile", "CreatedUserId", "UserProfileCreatedUserDetails", "UserProfile", "UserProfileCreatedUsers" };
            yield return new object[] { "UserProfile", "UpdatedUserId", "UserProfileUpdatedUserDetails", "UserProfile", "UserProfileUpdatedUsers" };
        }

        private class Relation
        {
            private readonly string _dependent, _key, _reference, _principal, _collection;

            public Relation(string dependent, string key, string reference, string principal, string collection)
            {
                _dependent = dependent; _key = key; _reference = reference; _principal = principal; _collection = collection;
            }

            /// <summary>
            /// Types are found by name in the model assembly; a misspelt name makes GetType return
            /// null and CreateInstance throw.
            /// </summary>
            public object NewDependent() { return Activator.CreateInstance(typeof(Menu).Assembly.GetType("BELLERO.FenleLioModel." + _dependent)); }

            public object NewPrincipal(int id)
            {
                object principal = Activator.CreateInstance(typeof(Menu).Assembly.GetType("BELLERO.FenleLioModel." + _principal));
                // The principal's key property is its type name plus Id, e.g. ListSet gives
                // ListSetId, except UserProfile, whose key is UserId.
                Set(principal, _principal == "UserProfile" ? "UserId" : _principal + "Id", id);
                return principal;
            }

            /// <summary>
            /// Keys are read as nullable ints because removal is expected to clear them to null.
            /// </summary>
            public int? Key(object dependent) { return (int?)Get(dependent, _key); }
            public void SetKey(object dependent, int? value) { Set(dependent, _key, value); }
            public object Reference(object dependent) { return Get(dependent, _reference); }
            public void SetReference(object dependent, object principal) { Set(dependent, _reference, principal); }
            /// <summary>
            /// A new view is built on each call because it copies the items present at that moment;
            /// later changes show only in a fresh view.
            /// </summary>
            public ICollection<object> Collection(object principal) { return new CollectionView(Get(principal, _collection)); }

            private static object Get(object o, string name) { return o.GetType().GetProperty(name).GetValue(o, null); }
            private static void Set(object o, string name, object value) { o.GetType().GetProperty(name).SetValue(o, value, null); }
        }

        /// <summary>Untyped access to a typed ICollection&lt;T&gt;.</summary>
        private class CollectionView : List<object>, ICollection<object>
        {
            private readonly object _inner;
            /// <summary>
            /// The base list is a snapshot for Contains, Single and Empty, while Add, Remove and
            /// Clear go to the inner collection so its fixup runs; the snapshot itself never
            /// changes.
            /// </summary>
            public CollectionView(object inner) : base(((System.Collections.IEnumerable)inner).Cast<object>()) { _inner = inner; }
            void ICollection<object>.Add(object item) { Call("Add", item); }
            bool ICollection<object>.Remove(object item) { return (bool)Call("Remove", item); }
            void ICollection<object>.Clear() { Call("Clear"); }
            private object Call(string name, params object[] args)
            {
                // The method is taken from the ICollection<T> interface the inner type implements,
                // so it is found even when implemented explicitly; First throws when there is
                // none.
                return _inner.GetType().GetInterfaces().First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>))
                    .GetMethod(name).Invoke(_inner, args);
            }
        }

        [Theory]
        [MemberData(nameof(Relations))]
        public void SettingReference_SetsKeyAndMovesBetweenCollections(string dependent, string key, string reference, string principal, string collection)
        {
            var r = new Relation(dependent, key, reference, principal, collection);
            // Distinct ids 7 and 8 let the key show which principal the dependent currently points
            // at.
            object item = r.NewDependent(), first = r.NewPrincipal(7), second = r.NewPrincipal(8);

            r.SetReference(item, first);
            Assert.Equal(7, r.Key(item));
            Assert.Contains(item, r.Collection(first));

            r.SetReference(item, second);
            Assert.Equal(8, r.Key(item));
            // Re-pointing the reference must take the item out of the first principal's
            // collection, not only add it to the second.
            Assert.DoesNotContain(item, r.Collection(first));
            Assert.Contains(item, r.Collection(second));
        }

        [Theory]
        [MemberData(nameof(Relations))]
        public void AddingToCollection_SetsReferenceAndKeyOnce(string dependent, string key, string reference, string principal, string collection)
        {
            var r = new Relation(dependent, key, reference, principal, collection);
            object item = r.NewDependent(), owner = r.NewPrincipal(9);

            r.Collection(owner).Add(item);
            // The second Add of the same item must be ignored, so the collection ends with one
            // member.
            r.Collection(owner).Add(item);

            Assert.Same(owner, r.Reference(item));
            Assert.Equal(9, r.Key(item));
            Assert.Single(r.Collection(owner));
        }

        [Theory]
        [MemberData(nameof(Relations))]
        public void ChangingKey_KeepsMatchingReferenceAndDropsOtherWhileKeyKeepsNewValue(string dependent, string key, string reference, string principal, string collection)
        {
            var r = new Relation(dependent, key, reference, principal, collection);
            object item = r.NewDependent(), owner = r.NewPrincipal(7);
            r.SetReference(item, owner);

            // Setting the key to the referenced principal's id, 7, keeps the reference.
            r.SetKey(item, 7);
            Assert.Same(owner, r.Reference(item));

            // A key of 8 matches no principal held by the reference, so the reference is dropped
            // while the key keeps 8 and the item leaves the owner's collection.
            r.SetKey(item, 8);
            Assert.Null(r.Reference(item));
            Assert.Equal(8, r.Key(item));
            Assert.DoesNotContain(item, r.Collection(owner));
        }

        [Theory]
        [MemberData(nameof(Relations))]
        public void RemovingOrClearing_ClearsReferenceAndKey(string dependent, string key, string reference, string principal, string collection)
        {
            var r = new Relation(dependent, key, reference, principal, collection);
            // Three dependents leave the owner three ways, by Remove, by Clear and by setting the
            // reference to null; each must end with a null reference and a null key.
            object removed = r.NewDependent(), cleared = r.NewDependent(), nulled = r.NewDependent(), owner = r.NewPrincipal(7);

            r.Collection(owner).Add(removed);
            r.Collection(owner).Remove(removed);
            r.Collection(owner).Add(cleared);
            r.Collection(owner).Clear();
            r.SetReference(nulled, owner);
            r.SetReference(nulled, null);

            foreach (object item in new[] { removed, cleared, nulled })
            {
                Assert.Null(r.Reference(item));
                Assert.Null(r.Key(item));
            }
            // The nulled item entered the collection through its reference, so an empty collection
            // shows that nulling the reference also removes it.
            Assert.Empty(r.Collection(owner));
        }

        [Fact]
        public void ManyToManyRoles_MirrorAddsAndRemoves()
        {
            // The role sits on both many-to-many pairs: menus through MenuUserRoles and users
            // through UserProfileUserRoles, each name used on both ends.
            var menu = new Menu();
            var user = new UserProfile();
            var role = new ListValue();

            menu.MenuUserRoles.Add(role);
            role.UserProfileUserRoles.Add(user);
            // The repeated add must not duplicate the user on either side.
            role.UserProfileUserRoles.Add(user);
            Assert.Same(menu, Assert.Single(role.MenuUserRoles));
            Assert.Same(role, Assert.Single(user.UserProfileUserRoles));
            Assert.Single(role.UserProfileUserRoles);

            // Removing on the role's side and clearing on the user's side must be mirrored to the
            // other end of each pair.
            role.MenuUserRoles.Remove(menu);
            user.UserProfileUserRoles.Clear();
            Assert.Empty(menu.MenuUserRoles);
            Assert.Empty(role.UserProfileUserRoles);
        }
    }
}
