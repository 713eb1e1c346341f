/*
 * Keeps the logged-in user's session and device settings in Xamarin.Essentials Preferences.
 * UserLastSession holds the current user as JSON, UsersSessions holds a UsersModel list of every
 * saved user, and IDDeposito holds the selected depot. SaveSession writes both session keys and
 * sets UserData, GetLastSession reloads the current user at start-up, and TryToRestoreSession
 * switches to a user from the saved list. The static settings and CurrentMag are read again on
 * every access.
 */
using IMSClient.Helpers;
using IMSCoreLib.Models;
using Microsoft.AppCenter;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;

namespace IMSClient
{
    public interface ISessionManager : INotifyPropertyChanged
    {
    }

    public class SessionManager : ISessionManager
    {
        public static string AppCenterDeviceID;
        public bool DevInfoSent;
        public string AppId;

        public static string DeviceInfo => AppDeviceInfo.DeviceInfoString;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// Read from Preferences on every access, so every SessionManager instance sees the same
        /// value. It is null when never set.
        /// </summary>
        public static string IDDeposito
        {
            get => Preferences.Get("IDDeposito", null);
            set => Preferences.Set("IDDeposito", value);
        }

        public static string DeviceID
        {
            get => Preferences.Get("DeviceID", null);
            set => Preferences.Set("DeviceID", value);
        }
        public static string ServerIP
        {
            get => Preferences.Get("ServerIP", null);
            set => Preferences.Set("ServerIP", value);
        }

        /// <summary>
        /// A stored 0 is treated as unset: it is replaced by App.DefaultServerPort and written
        /// back, so later reads skip this step.
        /// </summary>
        public static int ServerPort
        {
            get
            {
                int port = Preferences.Get("ServerPort", App.DefaultServerPort);
                if (port == 0)
                {
                    Preferences.Set("ServerPort", App.DefaultServerPort);
                    port = App.DefaultServerPort;
                }
                return port;
            }
            set => Preferences.Set("ServerPort", value);
        }

        /// <summary>
        /// Defaults to true when never stored, as does LocalSrvEtiEnabled.
        /// </summary>
        public static bool ObterenSystemEnabled
        {
            get => Preferences.Get("ObterenSystemEnabled", true);
            set => Preferences.Set("ObterenSystemEnabled", value);
        }

        public static bool LocalSrvEtiEnabled
        {
            get => Preferences.Get("LocalSrvEtiEnabled", true);
            set => Preferences.Set("LocalSrvEtiEnabled", value);
        }

        public UserModel UserData { get; private set; }

        /// <summary>
        /// Builds a new list on every get, using each depot ID as both ID and description. It is
        /// empty when no user is loaded or the user has no depot list.
        /// </summary>
        public List<DepositoModel> MagList
        {
            get
            {
                List<DepositoModel> mags = new List<DepositoModel>();
                this.UserData?.MagList?.ForEach(d =>
                {
                    mags.Add(new DepositoModel() { Description = d, IDDeposito = d });
                });
                return mags;
            }
        }

        /// <summary>
        /// Expects a loaded user, since UserData is used without a null check, and ignores a null
        /// list. The new list is saved through SaveSession, which also updates the saved users
        /// list.
        /// </summary>
        public void SetMagList(List<string> magList)
        {
            if (magList != null)
            {
                this.UserData.MagList = magList;
                SaveSession(this.UserData);
            }
        }

        public string UserId => UserData?.IdUser;
        public string Token => UserData?.Token;
        public string Username => UserData?.Username;
        public string UserDataOut
        {
            get
            {
                if (UserData == null) return " - no user logged -";
                return UserData.Username;
            }
        }

        /// <summary>
        /// A user counts as logged in only when both IdUser and Token are present, so a session
        /// with a blank token counts as logged out.
        /// </summary>
        public bool IsUserLogged => UserData != null && !string.IsNullOrWhiteSpace(UserData.IdUser) && !string.IsNullOrWhiteSpace(UserData.Token);
        /// <summary>
        /// CurrentMag never returns null, so this depends only on whether it found a depot ID.
        /// </summary>
        public bool IsMagSelected => CurrentMag != null && !string.IsNullOrWhiteSpace(CurrentMag.IDDeposito);


        public bool? PrintAllColli = false;


        #region Singleton implementation
        public static SessionManager Instance { get; } = new SessionManager();
        #endregion

        public SessionManager()
        {
        }

        /// <summary>
        /// Logs out the current user but keeps the saved users list and the selected depot. It also
        /// clears DateRifOld on both page binders.
        /// </summary>
        public void CleanUserData()
        {
            this.UserData = null;
            Preferences.Remove("UserLastSession");
            ArrDepPageViewBinder.DateRifOld = null;
            DirArrPageViewBinder.DateRifOld = null;

        }

        /// <summary>
        /// Wipes the current session, the saved sessions list and the selected depot.
        /// </summary>
        public void CleanSessionData()
        {
            this.UserData = null;
            Preferences.Remove("UserLastSession");
            Preferences.Remove("UsersSessions");
            Preferences.Remove("IDDeposito");
            Preferences.Get("UserLastSession", null);
        }

        /// <summary>
        /// A null user is ignored. The current session is overwritten, then the user is added to
        /// the saved list or replaces the entry with the same IdUser.
        /// </summary>
        public void SaveSession(UserModel userData)
        {
            if (userData == null) return;

            // create and save user session
            var sesJson = JsonConvert.SerializeObject(userData);
            Preferences.Set("UserLastSession", sesJson);

            // add or replace in list
            UsersModel users = null;
            var usersJson = Preferences.Get("UsersSessions", null);
            if (usersJson != null)
                users = JsonConvert.DeserializeObject<UsersModel>(usersJson);

            // A missing key and JSON that deserializes to null both start a new empty list.
            if (users == null)
                users = new UsersModel();

            users.AddOrReplace(userData);

            var newJsonUsers = JsonConvert.SerializeObject(users);

            Preferences.Set("UsersSessions", newJsonUsers);

            this.UserData = userData;

            // For a user with a fixed depot, the first list entry becomes the selected depot, so
            // MagList must then hold at least one item.
            if (userData.HasFixedMag)
                SessionManager.IDDeposito = userData.MagList[0];

        }

        /// <summary>
        /// Returns null when nothing is stored or the user is not in the list. IdUser must match
        /// exactly.
        /// </summary>
        public UserModel GetSavedSession(string userId)
        {
            var usersSessions = Preferences.Get("UsersSessions", null);
            if (string.IsNullOrEmpty(usersSessions)) return null;
            return JsonConvert.DeserializeObject<UsersModel>(usersSessions)?.GetUser(userId);
        }

        /// <summary>
        /// When the user has a depot list, the stored depot counts only if it is in that list;
        /// otherwise a placeholder with a null ID and "SELEZIONARE MAG" is returned. Without user
        /// data, the stored depot is used as is: ID "7" gives Description "MAG 7".
        /// </summary>
        public DepositoModel CurrentMag
        {
            get
            {
                if (UserData != null && UserData.MagList != null)
                {
                    var mag = UserData.MagList.Where(m => m == SessionManager.IDDeposito).FirstOrDefault();

                    if (mag == null)
                        return new DepositoModel { IDDeposito = null, Description = "SELEZIONARE MAG" };
                    else
                        return new DepositoModel { IDDeposito = mag, Description = mag };
                }
                else
                {
                    if (SessionManager.IDDeposito != null && !string.IsNullOrWhiteSpace(SessionManager.IDDeposito))
                        return new DepositoModel { IDDeposito = SessionManager.IDDeposito, Description = "MAG " +  SessionManager.IDDeposito };

                    return new DepositoModel { IDDeposito = null, Description = "SELEZIONARE MAG" };
                }


            }
        }

        /// <summary>
        /// Returns true when nothing was stored. The list without the user is written back to
        /// Preferences.
        /// </summary>
        public bool DeleteSavedSession(string userId)
        {
            var usersSessions = Preferences.Get("UsersSessions", null);
            if (string.IsNullOrEmpty(usersSessions)) return true;
            UsersModel uMod = JsonConvert.DeserializeObject<UsersModel>(usersSessions);
            if (uMod == null) return true;
            // Also true when the user was not in the list. The list is written back even when
            // nothing changed.
            bool deleted = uMod.DeleteUser(userId);
            Preferences.Set("UsersSessions", JsonConvert.SerializeObject(uMod));
            return deleted;
        }

        /// <summary>
        /// The restored user becomes the current session through SaveSession, which also moves them
        /// to the end of the saved list.
        /// </summary>
        public bool TryToRestoreSession(string userId)
        {
            var res = GetSavedSession(userId);
            if (res == null) return false;
            SaveSession(res);
            return true;
        }

        /// <summary>
        /// UserData is replaced by whatever was stored, even when it has no token and false is
        /// returned. Any deserialization error also gives false.
        /// </summary>
        public bool GetLastSession()
        {
            try
            {
                var sesStr = Preferences.Get("UserLastSession", null);
                if (string.IsNullOrEmpty(sesStr)) return false;
                UserData = JsonConvert.DeserializeObject<UserModel>(sesStr);
                return !(UserData == null || string.IsNullOrWhiteSpace(UserData.Token));
            }
            catch
            {
                return false;
            }
        }
    }
}
