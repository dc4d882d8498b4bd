/*
 * Holds a category tree for personal groups: a version string plus a map from each category to a
 * list of categories, where each Category carries an id, a name and a reference to its parent.
 */
using System;
using System.Collections.Generic;

namespace WelreTia
{
    public class PersonalGroupCategory
    {
        internal String Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public Dictionary<Category, List<Category>> Categorys
        {
            get { return _categorys; }
        }

        private String _version = String.Empty;
        /// <summary>
        /// Category does not override Equals or GetHashCode, so the dictionary matches keys by
        /// reference and a new Category with the same Id is a different key.
        /// </summary>
        private Dictionary<Category, List<Category>> _categorys = new Dictionary<Category, List<Category>>();

        public class Category
        {
            private string _id;

            public string Id
            {
                get { return _id; }
                set { _id = value; }
            }
            private string _name;

            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }
            private Category _parent;

            public Category Parent
            {
                get { return _parent; }
                set { _parent = value; }
            }
        }
    }
    
}
