/*
 * Holds one chat group's id, name, description, member collection, permission set and
 * administrator flag. Only the name and description can be changed from outside; the other four
 * values are exposed read-only and nothing in this class assigns them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Zenmevio.Client.Utils;//for logger
using Zenmevio.Client.Base;
using Zenmevio.Utils;
using Zenmevio.Base;
using Zenmevio.Base.Sipc;//for sipc

namespace WelreTia
{
    public class ChatGroup
    {
        #region Fields

        /// <summary>
        /// Read through Id; no member of this class writes it, so it stays 0 unless assigned
        /// elsewhere in the class.
        /// </summary>
        int _id;
        string _name;
        string _desc;
        ICollection<Contact> _members;
        PermissionDict _permissions;
        bool _isAdmin;
        #endregion

        #region Properties

        public int Id
        {
            get { return _id; }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Description
        {
            get
            {
                return _desc;
            }
            set
            {
                _desc = value;
            }
        }

        /// <summary>
        /// Hands out the stored collection itself, so a caller that adds or removes items changes
        /// this group's members directly. It is null until _members is assigned.
        /// </summary>
        public ICollection<Contact> Members
        {
            get { return _members; }
        }

        /// <summary>
        /// Returns the stored PermissionDict instance, not a copy, so changes made through it
        /// affect this group's permission data.
        /// </summary>
        public PermissionDict Permissions
        {
            get { return _permissions; }
        }

        public bool IsAdministrator
        {
            get { return _isAdmin; }
        }
        #endregion

        #region Methods

        /// <param name="recursive">if true, all members will be committed</param>
        public void CommitChanges(bool recursive)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <param name="recursive">if true, all members will be retrived</param>
        public void RetrieveLatest(bool recursive)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region Events
        public event EventHandler InfoChanged;
        public event EventHandler MembersChanged;
        #endregion
    }
}
