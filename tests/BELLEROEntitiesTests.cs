/*
 * Saves graphs of the model's entities through BELLEROEntities and reads them back in a second
 * context, where nothing is cached yet, so the navigations asserted there are loaded lazily from
 * the database. FreshDatabase is an xUnit class fixture: it is built once before the tests of
 * BELLEROEntitiesTests and rebuilds the database from the model's SQL script, so all four tests
 * share one database and run in no fixed order. Each test therefore queries only by names that no
 * other test writes, which keeps each Single call to one match.
 */
using System;
using System.Configuration;
using System.Data.EntityClient;
using System.IO;
using System.Linq;
using BELLERO.FenleLioModel;
using Xunit;

namespace BELLERO.Tests
{
    /// <summary>A fresh SQLite database, made from the model's SQL, for the tests of BELLEROEntities.</summary>
    public class FreshDatabase
    {
        public FreshDatabase()
        {
            // Removing the database file left by an earlier run lets the script start from
            // nothing; File.Delete does not throw when the file is absent.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BELLERO-test.db"));
            using (var context = new BELLEROEntities())
            {
                // The script goes to the store as raw SQL text in one ExecuteStoreCommand call,
                // outside the entity model.
                context.ExecuteStoreCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BELLEROModel.sql")));
            }
        }
    }

    public class BELLEROEntitiesTests : IClassFixture<FreshDatabase>
    {
        [Fact]
        public void ListSetWithValuesAndStatus_IsSavedAndLazyLoaded()
        {
            using (var context = new BELLEROEntities())
            {
                var statuses = new ListSet { ListSetName = "Statuses", IsEnum_Ind = true };
                var active = new ListValue { ListValueName = "Active", ListOrder = 1 };
                // Both of the retired value's self-references point at the same active value, so
                // two different ListValue-to-ListValue relations are stored against one row.
                var retired = new ListValue { ListValueName = "Retired", ListOrder = 2, ListValueStatusDetails = active, OtherListValueDetails = active };
                statuses.ListValues.Add(active);
                statuses.ListValues.Add(retired);
                // The type value is reachable only through this reference, not through ListValues;
                // AddObject below adds the whole reachable graph, so it is saved too.
                statuses.ListSetTypeDetails = new ListValue { ListValueName = "Enumeration" };
                context.ListSets.AddObject(statuses);
                context.SaveChanges();
                // After SaveChanges the store-generated keys are copied back into the objects, and
                // the retired value's foreign key is filled from its reference; the nonzero id and
                // the equal ids check both.
                Assert.NotEqual(0, statuses.ListSetId);
                Assert.Equal(active.ListValueId, retired.ListValueStatusCode);
            }

            using (var context = new BELLEROEntities())
            {
                // A new context starts empty, so each navigation below runs a lazy load query
                // instead of returning the objects saved above.
                ListValue retired = context.ListValues.Single(v => v.ListValueName == "Retired");

                Assert.Equal("Statuses", retired.ListSetDetails.ListSetName);
                // The collection's order is not fixed, so it is sorted by ListOrder (1, then 2)
                // before the names are compared.
                Assert.Equal(new[] { "Active", "Retired" }, retired.ListSetDetails.ListValues.OrderBy(v => v.ListOrder).Select(v => v.ListValueName));
                Assert.Equal("Active", retired.ListValueStatusDetails.ListValueName);
                // Assert.Same holds because the context keeps one object per key: loading the
                // active value's inverse collection finds the retired row and returns the instance
                // already tracked.
                Assert.Same(retired, retired.OtherListValueDetails.OtherListValues.Single());
                Assert.Equal("Enumeration", retired.ListSetDetails.ListSetTypeDetails.ListValueName);
                // ListSetTypes is the inverse of ListSetTypeDetails, so the type value leads back
                // to the same tracked list set.
                Assert.Same(retired.ListSetDetails, retired.ListSetDetails.ListSetTypeDetails.ListSetTypes.Single());
            }
        }

        [Fact]
        public void MenuUnderParentWithRole_IsSavedAndLazyLoaded()
        {
            using (var context = new BELLEROEntities())
            {
                var role = new ListValue { ListValueName = "MenuEditor" };
                var target = new ListValue { ListValueName = "_blank" };
                var parent = new Menu { MenuName = "Admin", IsParentMenu_Ind = true };
                // AddObject on the child alone adds the parent, target and role it references;
                // MenuLoggedStatusDetails and MenuUserRoles point at the same role object through
                // two different relations.
                var child = new Menu { MenuName = "Users", MenuURL = "~/Users.aspx", ParentMenuDetails = parent, MenuTargetDetails = target, MenuLoggedStatusDetails = role };
                child.MenuUserRoles.Add(role);
                context.Menus.AddObject(child);
                context.SaveChanges();
            }

            using (var context = new BELLEROEntities())
            {
                Menu child = context.Menus.Single(m => m.MenuName == "Users");

                Assert.Equal("Admin", child.ParentMenuDetails.MenuName);
                // ParentMenus on the parent holds its children, as the inverse collection of
                // ParentMenuDetails.
                Assert.Same(child, child.ParentMenuDetails.ParentMenus.Single());
                Assert.Equal("_blank", child.MenuTargetDetails.ListValueName);
                Assert.Equal("MenuEditor", child.MenuLoggedStatusDetails.ListValueName);
                // The many-to-many MenuUserRoles has the same name on both ends, so the role's
                // collection of menus leads back to the child instance.
                Assert.Same(child, child.MenuUserRoles.Single().MenuUserRoles.Single());
            }
        }

        [Fact]
        public void UserCreatedByAnotherWithRoleAndStatus_IsSavedAndLazyLoaded()
        {
            // A fixed 16-byte array checks that the binary password column returns exactly the
            // bytes written.
            byte[] password = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 };
            using (var context = new BELLEROEntities())
            {
                // The admin user is never added directly: it enters the context through the user's
                // references, and the list set and menu enter through admin's collections, all
                // from the single AddObject call.
                var admin = new UserProfile { UserName = "admin" };
                var user = new UserProfile { UserName = "jane", UserPassword = password, LoginFailedCount = 2, DateCreated = new DateTime(2026, 12, 14, 9, 30, 0) };
                user.UserProfileCreatedUserDetails = admin;
                user.UserProfileUpdatedUserDetails = admin;
                user.UserStatusDetails = new ListValue { ListValueName = "Enabled", ListValueCreatedUserDetails = admin };
                user.UserProfileUserRoles.Add(new ListValue { ListValueName = "Editor" });
                // Adding to an inverse collection sets the new item's reference to admin, so the
                // list set is saved with admin as creator and the menu with admin as updater.
                admin.ListSetCreatedUsers.Add(new ListSet { ListSetName = "Roles" });
                admin.MenuUpdatedUsers.Add(new Menu { MenuName = "Home" });
                context.UserProfiles.AddObject(user);
                context.SaveChanges();
            }

            using (var context = new BELLEROEntities())
            {
                UserProfile user = context.UserProfiles.Single(u => u.UserName == "jane");
                UserProfile admin = user.UserProfileCreatedUserDetails;

                Assert.Equal(password, user.UserPassword);
                // LoginFailedCount is a short, so the expected value is cast to match its type.
                Assert.Equal((short)2, user.LoginFailedCount);
                Assert.Equal(new DateTime(2026, 12, 14, 9, 30, 0), user.DateCreated);
                Assert.Equal("admin", admin.UserName);
                // Only this user names admin as updater, so the inverse collection holds exactly
                // this instance.
                Assert.Same(user, admin.UserProfileUpdatedUsers.Single());
                Assert.Same(admin, user.UserStatusDetails.ListValueCreatedUserDetails);
                Assert.Same(user, user.UserProfileUserRoles.Single(r => r.ListValueName == "Editor").UserProfileUserRoles.Single());
                Assert.Equal("Roles", admin.ListSetCreatedUsers.Single().ListSetName);
                Assert.Equal("Home", admin.MenuUpdatedUsers.Single().MenuName);
            }
        }

        [Fact]
        public void ConnectionStringAndEntityConnectionConstructors_OpenTheSameDatabase()
        {
            // The first context takes the raw connection string from configuration, the second an
            // EntityConnection that resolves the same named entry; the read only finds the row if
            // both reach the same database.
            string connectionString = ConfigurationManager.ConnectionStrings["BELLEROEntities"].ConnectionString;
            using (var context = new BELLEROEntities(connectionString))
            {
                // ListValues = { ... } is a collection initializer: it calls Add on the existing
                // collection rather than replacing it, which also sets the value's list set
                // reference.
                context.ListSets.AddObject(new ListSet { ListSetName = "Countries", ListValues = { new ListValue { ListValueName = "Ireland" } } });
                context.SaveChanges();
            }

            using (var context = new BELLEROEntities(new EntityConnection("name=BELLEROEntities")))
            {
                Assert.Equal("Ireland", context.ListSets.Single(s => s.ListSetName == "Countries").ListValues.Single().ListValueName);
            }
        }
    }
}
