/*
 * A dictionary paired with a list of its keys in insertion order, which allows lookups by
 * position. Add writes to both, and nothing removes entries, so positions never shift. A duplicate
 * key throws from Dictionary.Add before the list is touched, which keeps the two in step.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing.Design;
using System.Collections.Generic;

namespace DeckDesigner
{
	/// <summary>
	/// Summary description for OrderedDictionary.
	/// </summary>
	public class OrderedDictionary<K,V> 
	{
        private Dictionary<K,V> dictionary = new Dictionary<K,V>();
        private List<K> list = new List<K>();
		
		public void Add( K key, V value )
		{
			dictionary.Add( key, value );
			list.Add( key );
		}

		public bool ContainsKey( K key )
		{
			return dictionary.ContainsKey( key );
		}

		/// <summary>
		/// Reading a missing key returns default(V) rather than throwing. Writing a missing key is
		/// ignored, so only Add can insert.
		/// </summary>
		public V this[ K key ] 
		{
			get { 
				if( dictionary.ContainsKey(key) ) { return dictionary[ key ]; }
				else return default(V); }
			set { if( dictionary.ContainsKey(key) ) dictionary[ key ] = value; }
		}

		/// <summary>
		/// Comes from the dictionary, so it does not promise insertion order. Use GetKeyAt for
		/// ordered access.
		/// </summary>
		public Dictionary<K, V>.KeyCollection Keys
		{
			get { return dictionary.Keys; }
		}

		/// <summary>
		/// An index outside 0..Count-1 returns default(K) instead of throwing.
		/// </summary>
		public K GetKeyAt( int i )
		{
			if( i >= 0 && i < list.Count )
			{
				return list[i];
			} else return default(K);
		}

		public V GetValueAt( int i )
		{
			if( i >= 0 && i < list.Count )
			{
				return dictionary[list[i]];
			} else return default(V);
		}

		/// <summary>
		/// Returns -1 when the key is absent.
		/// </summary>
		public int IndexOf( K key )
		{
			if( list.Contains( key ) )
				return list.IndexOf( key );
			return -1;
		}
		 
		public int Count
		{
			get {
				return list.Count;
			}
		}
	}
}
