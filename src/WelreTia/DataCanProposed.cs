/*
 * Three layered wrappers track a value that can carry an uncommitted proposal. ProposedData holds
 * an original value and an optional proposed one, reading the proposal when it is set and the
 * original otherwise. UserSetData pairs such a ProposedData, created on first access, with a
 * snapshot of the contact value it was entered against. ContactInfoItem joins the current contact
 * value with an optional UserSetData, so Value prefers the user's entry and ShouldPrompt reports
 * when the contact value has moved away from that snapshot. All three implement IDataCanProposed
 * by passing proposal queries down this chain, and they compare by their stored fields.
 */
using System;
using Zenmevio.Utils;

namespace WelreTia
{
    public class ProposedData<T> : IDataCanProposed
    {
        /// <summary>
        /// Held as object so that null can mean no proposal even when T is a value type; a proposal
        /// of 0 or false still counts as set.
        /// </summary>
        private object _proposed;
        private object _original;

        public ProposedData()
        {
            _original = ReflectionHelper.GetDefaultValue<T>();
        }

        public ProposedData(T val)
        {
            _original = val;
        }

        public T OriginalValue
        {
            get { return (T)_original; }
        }

        public T ProposedValue
        {
            // With no proposal this returns the helper's default for T, not the original; use
            // Value for the effective value.
            get { return (T)(_proposed ?? ReflectionHelper.GetDefaultValue<T>()); }
            set { _proposed = value; }
        }

        public T Value
        {
            // The proposal wins when present: original 5 and proposed 7 give 7, and after
            // RemoveProposedValue this gives 5 again.
            get { return (T)(_proposed ?? _original); }
            // For a reference T, assigning null clears the proposal, the same as
            // RemoveProposedValue.
            set { _proposed = value; }
        }

        public bool HasProposedValue
        {
            // A proposal equal to the original is not reported: with original 5, setting Value to
            // 5 stores 5 in _proposed, yet this returns false.
            get { return (_proposed != null) && !Equals(_proposed, _original); }
        }
        public void RemoveProposedValue()
        {
            _proposed = null;
        }

        object IDataCanProposed.ProposedValue
        {
            get { return ProposedValue; }
        }
        public static implicit operator ProposedData<T>(T value)
        {
            return new ProposedData<T>(value);
        }

        public static implicit operator T(ProposedData<T> value)
        {
            // A property the user's data has not set yet reads as T's default.
            return (object)value == null ? default(T) : value.Value;
        }

        /// <summary>
        /// Against a bare T this compares the effective Value. Against another ProposedData it
        /// compares both raw fields, so two wrappers with the same Value but a different
        /// original/proposed split are unequal.
        /// </summary>
        public override bool Equals(object other)
        {
            if (other is ProposedData<T>)
                return Equals((ProposedData<T>)other);
            return (other is T) && Object.Equals(Value, (T)other);
        }

        public bool Equals(ProposedData<T> val)
        {
            if (null == val)
                return false;
            return Object.Equals(_original, val._original) && Object.Equals(_proposed, val._proposed);
        }
        public override int GetHashCode()
        {
            // Combines the two field hashes with bitwise AND; equal instances have equal fields,
            // so they hash alike.
            int hashcode = (null == _original) ? 0 : _original.GetHashCode();
            if (null != _proposed)
                hashcode &= _proposed.GetHashCode();
            return hashcode;
        }
        public override string ToString()
        {
            // A null Value renders as an empty string instead of calling ToString on null.
            if (Object.Equals(null, Value))
                return String.Empty;
            else
                return Value.ToString();
        }

    }

    public class UserSetData<T> : IDataCanProposed
    {
        /// <summary>
        /// The contact value this user entry was made against; ContactInfoItem compares it with its
        /// current contact value to decide whether to prompt.
        /// </summary>
        T _contactSet;
        ProposedData<T> _data;

        /// <summary>
        /// The first time any value accessor runs, this creates a ProposedData whose original is
        /// the helper's default, so even reading Value allocates _data.
        /// </summary>
        ProposedData<T> Data
        {
            get
            {
                if (null == _data)
                    _data = new ProposedData<T>();
                return _data;
            }
        }

        public T OriginalValue
        {
            get { return Data.OriginalValue; }
        }

        public T ProposedValue
        {
            get { return Data.ProposedValue; }
            set { Data.ProposedValue = value; }
        }

        public T Value
        {
            get { return Data.Value; }
            set { Data.Value = value; }
        }

        public T ContactSetValue
        {
            get { return _contactSet; }
            internal set { _contactSet = value; }
        }

        /// <summary>
        /// Leaves _data null, so the entry holds no stored value until something reads or writes
        /// it.
        /// </summary>
        public UserSetData(T contactSetValue)
        {
            _contactSet = contactSetValue;
            _data = null;
        }
        public UserSetData(T contactSetValue, T value)
        {
            _contactSet = contactSetValue;
            _data = new ProposedData<T>(value);
        }
        /// <summary>
        /// The given value becomes only the contact snapshot; the user value stays unset.
        /// </summary>
        public static explicit operator UserSetData<T>(T value)
        {
            return new UserSetData<T>(value);
        }

        public static implicit operator T(UserSetData<T> value)
        {
            return value.Value;
        }

        public override bool Equals(object other)
        {
            if (other is UserSetData<T>)
                return Equals((UserSetData<T>)other);
            return (other is T) && Object.Equals(Value, (T)other);
        }

        public bool Equals(UserSetData<T> val)
        {
            if (null == val)
                return false;
            // Compares _data with ProposedData equality, so a null _data and one created by a read
            // are not equal.
            return Object.Equals(_contactSet, val._contactSet) && Object.Equals(_data, val._data);
        }
        public override int GetHashCode()
        {
            int hashcode = (null == _contactSet) ? 0 : _contactSet.GetHashCode();
            if (null != _data)
                hashcode &= _data.GetHashCode();
            return hashcode;
        }
        public override string ToString()
        {
            if (Object.Equals(null, Value))
                return String.Empty;
            else
                return Value.ToString();
        }

        #region IDataCanProposed Members

        public bool HasProposedValue
        {
            // Reads _data directly rather than through Data, so this query creates nothing.
            get { return _data != null && _data.HasProposedValue; }
        }

        public void RemoveProposedValue()
        {
            if (_data != null)
                _data.RemoveProposedValue();
        }

        object IDataCanProposed.ProposedValue
        {
            // Returns null when nothing was ever stored; otherwise it returns the inner wrapper's
            // proposal, which is the helper default when no proposal is set.
            get { return (null == _data) ? null : ((IDataCanProposed)_data).ProposedValue; }

        }
        #endregion
    }

    public class ContactInfoItem<T> : IDataCanProposed
    {
        T _contactSet;
        /// <summary>
        /// Null means the user has not overridden the contact value, which then shows through
        /// Value.
        /// </summary>
        UserSetData<T> _userSet;

        public ContactInfoItem(T contactSet, UserSetData<T> userSet)
        {
            _contactSet = contactSet;
            _userSet = userSet;
        }

        public ContactInfoItem(T contactSet, T userSetValue)
        {
            _contactSet = contactSet;
            _userSet = new UserSetData<T>(contactSet, userSetValue);
        }
        public ContactInfoItem(T contactSet)
        {
            _contactSet = contactSet;
            _userSet = null;
        }
        public ContactInfoItem()
            : this(ReflectionHelper.GetDefaultValue<T>())
        { }

        public ContactInfoItem<T> CloneWithContactSetValue(T value)
        {
            // The clone gets the new contact value but shares this item's UserSetData instance, so
            // the snapshot stays the old contact value. For example, contact A with user entry B,
            // cloned with C, prompts while Value stays B. Changes made through either item to the
            // shared entry show in both.
            return new ContactInfoItem<T>(value, _userSet);
        }

        public ContactInfoItem<T> CloneWithUserSetValue(T value, T defVal)
        {
            // A value equal to defVal means no override: with defVal empty, passing empty drops
            // the user entry instead of storing it.
            if (object.Equals(value, defVal))
                return new ContactInfoItem<T>(_contactSet);

            // The new user entry snapshots the current contact value, so the clone does not
            // prompt.
            return new ContactInfoItem<T>(_contactSet, value);
        }

        public ContactInfoItem<T> CloneWithUserSetValue(T value)
        {
            return new ContactInfoItem<T>(_contactSet, value);
        }

        public ContactInfoItem<T> CloneWithNoUserSetValue()
        {
            return new ContactInfoItem<T>(_contactSet);
        }

        internal UserSetData<T> UserSetData
        {
            get { return _userSet; }
        }

        public T UserSetDataProposedValue
        {
            get
            {
                if (_userSet != null)
                {
                    // Despite its name, this getter returns the entry's effective Value (the
                    // proposal, else the stored original), or the helper default when no entry
                    // exists.
                    return _userSet.Value;
                }

                return ReflectionHelper.GetDefaultValue<T>();
            }
            set
            {
                if (_userSet == null)
                {
                    // With no entry yet, one is created with the helper default as its original,
                    // so the assignment below becomes a proposal on top of it.
                    _userSet = new UserSetData<T>(_contactSet, ReflectionHelper.GetDefaultValue<T>());
                }

                _userSet.ProposedValue = value;
            }
        }

        public T ContactSetData
        {
            get { return _contactSet; }
        }

        public T Value
        {
            get
            {
                if (_userSet != null)
                {
                    return _userSet.Value;
                }

                return _contactSet;
            }
            set
            {
                // Writing Value always goes to the user entry as a proposal; the contact value is
                // never changed here.
                UserSetDataProposedValue = value;
            }
        }
        public bool HasUserSetData
        {
            get
            {
                return !(null == _userSet);
            }
        }

        public bool ShouldPrompt
        {
            get
            {
                // True only when a user entry exists and its snapshot differs from the current
                // contact value, meaning the contact data changed after the user set theirs.
                return null != _userSet && !Object.Equals(_userSet.ContactSetValue, _contactSet);
            }
        }

        public void OverrideUserSetData()
        {
            // Dropping the entry lets the contact value show through Value again.
            _userSet = null;
        }

        public void AcceptUserSetData()
        {
            // Re-snapshots the entry to the current contact value, which keeps the user's value
            // and clears ShouldPrompt.
            if (_userSet != null)
                _userSet.ContactSetValue = _contactSet;
        }

        public void ModifyUserSetData(T val)
        {
            // Replaces any existing entry, discarding its proposal, with val as the stored
            // original and the current contact value as the snapshot.
            _userSet = new UserSetData<T>(_contactSet, val);
        }
        public void ModifyProposedUserSetData(T val)
        {
            UserSetDataProposedValue = val;
        }

        public static explicit operator ContactInfoItem<T>(T value)
        {
            return new ContactInfoItem<T>(value);
        }

        public static implicit operator T(ContactInfoItem<T> value)
        {
            return value.Value;
        }

        public override bool Equals(object other)
        {
            if (other is ContactInfoItem<T>)
                return Equals((ContactInfoItem<T>)other);
            return (other is T) && Object.Equals(Value, (T)other);
        }

        public bool Equals(ContactInfoItem<T> val)
        {
            if (null == val)
                return false;
            return Object.Equals(_contactSet, val._contactSet) && Object.Equals(_userSet, val._userSet);
        }
        public override int GetHashCode()
        {
            int hashcode = (null == _contactSet) ? 0 : _contactSet.GetHashCode();
            if (null != _userSet)
                hashcode &= _userSet.GetHashCode();
            return hashcode;
        }
        public override string ToString()
        {
            if (Object.Equals(null, Value))
                return String.Empty;
            else
                return Value.ToString();
        }

        #region IDataCanProposed Members

        public bool HasProposedValue
        {
            get { return _userSet != null && _userSet.HasProposedValue; }
        }

        public void RemoveProposedValue()
        {
            if (_userSet != null)
                _userSet.RemoveProposedValue();
        }

        public object ProposedValue
        {
            // Unlike UserSetData's version, an existing entry with no proposal yields the boxed
            // helper default rather than null, and reading it creates the entry's inner wrapper.
            get { return (null == _userSet) ? null : (object)_userSet.ProposedValue; }
        }

        #endregion
    }
}
