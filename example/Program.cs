using System;
using System.IO;
using System.Linq;
using System.Web;
using BELLERO.FenleLioModel;
using BELLERO.GlobalUtilities.Utilities;
using BELLERO.Stubs;

namespace BELLERO.Example
{
    /// <summary>
    /// Calls the libraries as a web application does, with the input a request would carry given on the
    /// command line, and prints what each job gives back. One job a run:
    ///   request URL [Header: value]...   the request details that GetValues reads
    ///   hash TEXT                        salted hash, MD5 and RSA round trip of TEXT
    ///   store MENU SUBMENU USER ROLE     rows saved through BELLEROEntities, then read back
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "request":
                    if (args.Length < 2) break;
                    Request(new Uri(args[1]), args.Skip(2).ToArray());
                    return 0;
                case "hash":
                    if (args.Length != 2) break;
                    Hash(args[1]);
                    return 0;
                case "store":
                    if (args.Length != 5) break;
                    Store(args[1], args[2], args[3], args[4]);
                    return 0;
            }
            Console.Error.WriteLine("usage: BELLERO.Example.exe request URL [Header: value]... | hash TEXT | store MENU SUBMENU USER ROLE");
            return 2;
        }

        #region Jobs

        /// <summary>A request from this machine, served by the stand-in web server.</summary>
        private static void Request(Uri url, string[] headers)
        {
            var request = new StandInWorkerRequest(url, "127.0.0.1", "127.0.0.1",
                headers.Select(h => h.Split(new[] { ':' }, 2)).ToDictionary(h => h[0].Trim(), h => h.Length > 1 ? h[1].Trim() : ""),
                Console.Out);
            HttpContext.Current = new HttpContext(request);

            Console.WriteLine("client address: " + new GetValues().getIPAddress());
            Console.WriteLine("query string:   " + GetValues.getQueryString());
            Console.WriteLine("is localhost:   " + GetValues.IsLocalHost());
            Console.WriteLine("server name:    " + GetValues.getServerName());
            Console.WriteLine("path info:      " + GetValues.getPathInfo());
            Console.WriteLine("user agent:     " + GetValues.getUserAgent());
            Console.WriteLine("local address:  " + GetValues.getLocalIpAddress());
            Console.WriteLine("port:           " + GetValues.getPort());
        }

        private static void Hash(string text)
        {
            var crypto = new CryptoProvider();
            Console.WriteLine("salted hash: " + BitConverter.ToString(crypto.EncryptData(text)).Replace("-", "").ToLowerInvariant());
            Console.WriteLine("MD5:         " + CryptoProvider.Md5Encrypt.Md5EncryptPassword(text));
            Console.WriteLine("RSA:         " + crypto.RSAEncryptDecrypt(text));
        }

        /// <summary>
        /// Saves a menu with a submenu, and a user with a role that may see the submenu, then reads them
        /// back in a new context through lazy loading. The database is made from the model's SQL when missing.
        /// </summary>
        private static void Store(string menuName, string submenuName, string userName, string roleName)
        {
            bool missing = !File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BELLERO.db"));
            using (var context = new BELLEROEntities())
            {
                if (missing)
                {
                    context.ExecuteStoreCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BELLEROModel.sql")));
                }
                var role = new ListValue { ListValueName = roleName, ListSetDetails = new ListSet { ListSetName = "Roles" } };
                var submenu = new Menu { MenuName = submenuName, ParentMenuDetails = new Menu { MenuName = menuName, IsParentMenu_Ind = true } };
                submenu.MenuUserRoles.Add(role);
                var user = new UserProfile { UserName = userName, UserPassword = new CryptoProvider().EncryptData(userName), DateCreated = DateTime.Now };
                user.UserProfileUserRoles.Add(role);
                context.UserProfiles.AddObject(user);
                context.Menus.AddObject(submenu);
                context.SaveChanges();
                Console.WriteLine("saved user {0} (id {1}), role {2} (id {3}), menu {4} (id {5}) under {6} (id {7})",
                    user.UserName, user.UserId, role.ListValueName, role.ListValueId, submenu.MenuName, submenu.MenuId,
                    submenu.ParentMenuDetails.MenuName, submenu.ParentMenuId);
            }

            using (var context = new BELLEROEntities())
            {
                UserProfile user = context.UserProfiles.OrderByDescending(u => u.UserId).First(u => u.UserName == userName);
                Console.WriteLine("read back user {0} (id {1}), created {2}", user.UserName, user.UserId, user.DateCreated);
                foreach (ListValue role in user.UserProfileUserRoles)
                {
                    Console.WriteLine("  role {0} in list {1}", role.ListValueName, role.ListSetDetails.ListSetName);
                    foreach (Menu menu in role.MenuUserRoles)
                    {
                        Console.WriteLine("    may see menu {0} under {1}", menu.MenuName, menu.ParentMenuDetails.MenuName);
                    }
                }
            }
        }

        #endregion
    }
}
