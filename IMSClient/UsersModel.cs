/*
 * List of saved users keyed by IdUser, which SessionManager serializes into Preferences. Lookups
 * compare IDs exactly and skip entries whose ID is blank.
 */
using IMSCoreLib.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IMSClient
{
    public class UsersModel
    {
        public List<UserModel> UserList { get; set; }

        public UserModel GetUser(string userId)
        {
            var lst = UserList;
            if (lst == null) return null;
            return lst.FirstOrDefault(u => !string.IsNullOrWhiteSpace(u.IdUser) && u.IdUser.Equals(userId));
        }

        /// <summary>
        /// A null user or a blank ID is rejected with false. An existing entry with the same ID is
        /// removed before the user is appended, so a replaced user moves to the end.
        /// </summary>
        public bool AddOrReplace(UserModel user)
        {
            if (user == null || string.IsNullOrWhiteSpace(user.IdUser)) return false;

            if (UserList == null)
                UserList = new List<UserModel>();

            var en = GetUser(user.IdUser);
            if (en != null)
                UserList.Remove(en);

            UserList.Add(user);

            return true;

        }

        /// <summary>
        /// Returns true when the list is missing, when the user is absent, and after a removal.
        /// Unlike GetUser, it compares IDs with == and does not skip blank ones.
        /// </summary>
        public bool DeleteUser(string userId)
        {
            if (UserList == null) return true;
            var us = UserList.FirstOrDefault(u => u.IdUser == userId);
            if (us == null) return true;
            return UserList.Remove(us);
        }
    }
}
