/*
 * Stores delete timers in an XML file beside the executable, grouped by user under Lanvotro /
 * pelretix.Srvs.RemoveTimer / Users. Open creates the file when it is missing, restricts it to
 * SYSTEM on Windows, and keeps a read stream open until Close. Every timer method locks the shared
 * Database instance, loads the whole document from disk, works on it, and saves it back when it
 * changed. That makes the file the only state shared between calls. A null or empty user id is
 * stored and looked up as the user "*".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml.Linq;

namespace pelretix.Srvs.RemoveTimer
{
    class App
    {
        /// <summary>
        /// One shared instance, used by the WCF service, the file remover and the command-line
        /// --delete_db option.
        /// </summary>
        public static Database DB = new Database();
        public static string Version = "1.0.0";
        /// <summary>
        /// Passed to Log.WriteEntry by the file remover; the installer and ServiceMain use the same
        /// string as the service name.
        /// </summary>
        public static string Name = "galrozo";
    }

    class Database
    {
        const string _DBFileName = "galrozo.db";
        string _dbFilePath = null;
        FileStream _dbs = null;

        public Database()
        {
            // The path depends on where the executing assembly lives, not on the working
            // directory.
            _dbFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), _DBFileName);
        }

        public void Open()
        {
            if (!File.Exists(_dbFilePath))
            {
                var xroot = new XElement("Lanvotro", new XElement("pelretix.Srvs.RemoveTimer", new XAttribute("version", App.Version), new XElement("Users")));
                var xdoc = new XDocument(xroot);
                xdoc.Save(_dbFilePath);
                
                // File ACLs exist on Windows only.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    FileInfo fInfo = new FileInfo(_dbFilePath);
                    FileSecurity fSecurity = fInfo.GetAccessControl();
                    // Protecting the rules without keeping inherited ones, and then removing every
                    // explicit rule, leaves SYSTEM's full control as the only entry.
                    fSecurity.SetAccessRuleProtection(true, false);

                    // remove authorization rule
                    foreach (FileSystemAccessRule rule in fSecurity.GetAccessRules(true, false, typeof(NTAccount)))
                    {
                        fSecurity.RemoveAccessRule(rule);
                    }

                    // add  authorization rule.
                    FileSystemAccessRule accessRule = new FileSystemAccessRule("SYSTEM", FileSystemRights.FullControl, AccessControlType.Allow);
                    fSecurity.AddAccessRule(accessRule);

                    fInfo.SetAccessControl(fSecurity);
                }
            }

            // FileShare.ReadWrite lets the other methods load and save the file by path while this
            // stream stays open.
            _dbs = new FileStream(_dbFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        public void Close()
        {
            if (_dbs != null)
            {
                _dbs.Close();
                _dbs.Dispose();
                _dbs = null;
            }
        }

        public void DeleteDB()
        {
            if (File.Exists(_dbFilePath))
            {
                var fInfo = new FileInfo(_dbFilePath);
                var fSecurity = fInfo.GetAccessControl();
                // The file carries only SYSTEM's rule from Open, so Administrators are given
                // Delete here before File.Delete runs.
                fSecurity.SetAccessRuleProtection(true, false);

                // add authorization rule
                var accessRule = new FileSystemAccessRule("BUILTIN\\Administrators", FileSystemRights.Delete, AccessControlType.Allow);
                fSecurity.AddAccessRule(accessRule);

                fInfo.SetAccessControl(fSecurity);

                File.Delete(_dbFilePath);
            }
        }

        public string RegisterTimer(string userId, string type, string device, string objectId, DateTime fireDateTime, bool activate, string option)
        { 
            // Every method locks this same instance, so one thread's load, modify and save cannot
            // interleave with another's.
            lock (this)
            {
                var xdoc = XDocument.Load(_dbFilePath);
                var xusers = xdoc.Element("Lanvotro").Element("pelretix.Srvs.RemoveTimer").Element("Users");

                XElement xuser = null;
                if (!String.IsNullOrEmpty(userId))
                {
                    // User ids match case-insensitively, so "ABC" and "abc" share one User
                    // element; an unknown id gets a new one.
                    xuser = xusers.Elements("User").Where(p => { return (p.Attribute("id").Value.ToUpper() == userId.ToUpper()); }).FirstOrDefault();
                    if (xuser == null)
                    {
                        xuser = new XElement("User", new XAttribute("id", userId), new XElement("Timers"));
                        xusers.Add(xuser);
                    }
                }
                else
                {
                    xuser = xusers.Elements("User").Where(p => { return (p.Attribute("id").Value == "*"); }).FirstOrDefault();
                    if (xuser == null)
                    {
                        xuser = new XElement("User", new XAttribute("id", "*"), new XElement("Timers"));
                        xusers.Add(xuser);
                    }
                }

                var xtimers = xuser.Element("Timers");

                // Within its user, a timer is keyed by device and objectId, compared
                // case-insensitively. Registering the same pair again overwrites the timer's
                // fields but keeps its id. A null device or objectId throws here.
                var xtimer = xtimers.Elements("Timer").Where(p => { return ((p.Attribute("device").Value.ToUpper() == device.ToUpper()) && (p.Attribute("objectId").Value.ToUpper() == objectId.ToUpper())); }).FirstOrDefault();
                if (xtimer == null)
                {
                    // All attributes start empty and are filled below, so new and reused timers go
                    // through the same writes.
                    xtimer = new XElement("Timer", new XAttribute("id", Guid.NewGuid().ToString("N")), new XAttribute("type", ""), new XAttribute("device", ""), new XAttribute("objectId", ""), new XAttribute("fire", ""), new XAttribute("isActivated", ""), new XAttribute("option", ""), new XAttribute("registered", ""));
                    xtimers.Add(xtimer);
                }

                string timerId = xtimer.Attribute("id").Value;
                xtimer.Attribute("type").Value = type;
                xtimer.Attribute("device").Value = device;
                xtimer.Attribute("objectId").Value = objectId;
                // FileRemover later parses this round-trip "o" format back with DateTime.Parse;
                // isActivated is stored as "True" or "False".
                xtimer.Attribute("fire").Value = fireDateTime.ToString("o");
                xtimer.Attribute("isActivated").Value = activate.ToString();
                xtimer.Attribute("option").Value = option;
                xtimer.Attribute("registered").Value = DateTime.Now.ToString("o");

                xdoc.Save(_dbFilePath);

                return (timerId);
            }
        }

        public void UnregisterTimer(string userId, string timerId)
        {
            lock (this)
            {
                var xdoc = XDocument.Load(_dbFilePath);
                var xtimer = FindTimer(xdoc, userId, timerId);
                if (xtimer != null)
                {
                    xtimer.Remove();
                    xdoc.Save(_dbFilePath);
                }
            }
        }

        public XElement GetTimer(string userId, string timerId)
        {
            lock (this)
            {
                var xdoc = XDocument.Load(_dbFilePath);
                // The returned element belongs to a document loaded just for this call, so
                // changing it does not touch the file; the result is null when no timer matches.
                return (FindTimer(xdoc, userId, timerId));
            }
        }

        public IEnumerable<XElement> GetTimers(string userId)
        {
            lock (this)
            {
                var list = new List<XElement>();
                
                userId = (!String.IsNullOrEmpty(userId) ? userId : "*");

                var xdoc = XDocument.Load(_dbFilePath);
                var xuser = xdoc.Element("Lanvotro").Element("pelretix.Srvs.RemoveTimer").Element("Users").Elements("User").Where(p => { return (p.Attribute("id").Value.ToUpper() == userId.ToUpper()); }).FirstOrDefault();
                // An unknown user yields an empty list rather than null.
                if (xuser != null)
                {
                    list.AddRange(xuser.Element("Timers").Elements("Timer"));
                }

                return (list);
            }
        }

        public IEnumerable<XElement> GetAllTimers()
        {
            lock (this)
            {
                List<XElement> list = new List<XElement>();

                var xdoc = XDocument.Load(_dbFilePath);
                var xusers = xdoc.Element("Lanvotro").Element("pelretix.Srvs.RemoveTimer").Element("Users").Elements("User");
                foreach (var xuser in xusers)
                {
                    var xtimers = xuser.Element("Timers");
                    foreach (var xtimer in xtimers.Elements("Timer"))
                    {
                        // The elements keep their parents, so a caller can read the owning user's
                        // id from xtimer.Parent.Parent.
                        list.Add(xtimer);
                    }
                }

                return (list);
            }
        }

        public void SetTimerValue(string userId, string timerId, string name, string value)
        {
            lock (this)
            {
                var xdoc = XDocument.Load(_dbFilePath);
                var xtimer = FindTimer(xdoc, userId, timerId);
                if (xtimer != null)
                {
                    // name must be an attribute that RegisterTimer creates; otherwise Attribute
                    // returns null and this assignment throws. An unknown timer leaves the file
                    // unchanged.
                    xtimer.Attribute(name).Value = value;
                    xdoc.Save(_dbFilePath);
                }
            }
        }

        /// <summary>
        /// Called only from locked methods, each passing the document it loaded. Timer ids compare
        /// case-insensitively; every user whose id matches is searched, and the first hit is
        /// returned.
        /// </summary>
        XElement FindTimer(XDocument xdoc, string userId, string timerId)
        {
            // Only the user's own timers are found, as in GetTimers.
            userId = (!String.IsNullOrEmpty(userId) ? userId : "*");
            var xusers = xdoc.Element("Lanvotro").Element("pelretix.Srvs.RemoveTimer").Element("Users").Elements("User").Where(p => { return (p.Attribute("id").Value.ToUpper() == userId.ToUpper()); });
            foreach (var xuser in xusers)
            {
                var xtimer = xuser.Element("Timers").Elements("Timer").Where(p => { return (p.Attribute("id").Value.ToUpper() == timerId.ToUpper()); }).FirstOrDefault();
                if (xtimer != null)
                {
                    return (xtimer);
                }
            }

            return (null);
        }
    }
}
