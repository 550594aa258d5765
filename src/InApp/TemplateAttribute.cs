/*
 * Data types for purchasable attributes. TemplateAttribute carries a name and an InAppType, and
 * Attribute<T> adds current and maximum levels. Economy<T> holds the purchased object, a Currency
 * and a price list. AtrribiuteEconomy<T> prices an attribute's next level from that list, and
 * IntAttribute keeps an array of such economies for integer attributes.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace InApp
{
    public abstract class TemplateAttribute
    {
        private string _name;
        private InAppType _type;

        protected TemplateAttribute()
        {
        }
        

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public InAppType Type
        {
            get { return _type; }
            set { _type = value; }
        }
    }


    public class Currency
    {
        private int _value;

        public Currency()
        {
        }

        public int Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }

    public abstract class Economy<T>
    {
        protected T purchable;
        protected int nextLevelPrice;

        protected Economy()
        {
        }

        public Currency Currency { get; set; }


        public int[] PriceList { get; set; }
        
    }

    public class AtrribiuteEconomy<T> : Economy<Attribute<T>>
    {
        public AtrribiuteEconomy(Attribute<T> a)
        {
            purchable = a;
        }

        public int NextLevelPrice
        {
            // Reads PriceList at the attribute's current level: prices {100, 250, 500} at level 1
            // give 250. PriceList must be set, and CurrentLevel must be below its length.
            get { return PriceList[purchable.CurrentLevel]; }
            set { nextLevelPrice = value; }
        }
    }

    public class IntAttribute : Attribute<int>
    {
        public AtrribiuteEconomy<int>[] economy;

        public IntAttribute()
        {
        }

        /// <summary>
        /// Fills the first two economy slots with economies bound to this attribute, so economy
        /// must already be allocated with at least two elements.
        /// </summary>
        public void testc()
        {
            economy[0] = new AtrribiuteEconomy<int>(this);
            economy[1] = new AtrribiuteEconomy<int>(this);
        }
    }
    
    public abstract class Attribute<T> : TemplateAttribute
    {
        private int maxLevel;
        private int currentLevel;

        protected Attribute()
        {
            
        }

        public int MaxLevel
        {
            get { return maxLevel; }
            set { maxLevel = value; }
        }

        public int CurrentLevel
        {
            get { return currentLevel; }
            set { currentLevel = value; }
        }
    }

    public class Item
    {
        public Item()
        {
        }


        
    }
}
