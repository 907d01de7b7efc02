/*
 * Pairs a description with a selection flag; the parameterless constructor starts the description
 * empty rather than null and leaves Selected false.
 */
using System;

namespace Welretix.UI
{
    public class Category
    {

        
        public string Description
        {
            get; 
            set;
        }

        public bool Selected
        {
            get; 
            set;
        }


        public Category()
        {
            Description = string.Empty;
        }

        public Category(String description, bool selected)
        {
            Description = description;
            Selected = selected;
        }
        
    }

}
