/*
 * Reports a newly added contact group by its name and integer id.
 */
using System;

namespace WelreTia
{
    public class ContactGroupAddedEventArgs : EventArgs
    {
        private string _name;
        
        private int _id;

        public ContactGroupAddedEventArgs(string name,int id)
        {
            _name = name;
            _id = id;
        }

        /// <summary>
        /// Copies Name and Id at construction, so later changes to the group do not show here; a
        /// null group throws NullReferenceException.
        /// </summary>
        public ContactGroupAddedEventArgs(ContactGroupBase g)
        {
            _name = g.Name;
            _id = g.Id;
        }



        public string Name
        {
            get { return _name; }
            internal set { _name = value; }
        }

        public int Id
        {
            get { return _id; }
            internal set { _id = value; }
        }

     }
}
