/*
 * Keeps Criteria in an ordered CollectionBase list, found by position or exact name.
 */
using System;
using System.Data.SqlClient;
using System.Collections;

namespace SyviRel.XFramework
{
	/// <summary>
	/// A collection of SyviRel.XFramework.Criteria instances.
	/// </summary>
	public class CriteriaCollection : CollectionBase
	{
		/// <summary>
		/// Add
		/// </summary>
		public void Add(Criteria criteria)
		{
			List.Add(criteria);
		}

		public void Add(string parameterName, object parameterValue)
		{
			// Null values are skipped silently, so callers can't tell whether anything was added.
			if (parameterValue != null) List.Add(new Criteria(parameterName, parameterValue));
		}

		/// <summary>
		/// Remove
		/// </summary>
		public void Remove(int index)
		{
			// Valid positions are 0 to Count-1; on an empty list every index throws.
			if (index > Count - 1 || index < 0)
			{
				throw new System.Exception("index not valid!");
			}
			else
			{
				List.RemoveAt(index);
			}
		}

		public Criteria this[int index] 
		{
			get {
				return (Criteria) List[index];
			}
		}

		public Criteria this[string parameterName] 
		{
			get {
				// Returns the first match in insertion order; later duplicates are never reached,
				// and a miss gives null.
				foreach (Criteria parm in List)
				{
					if (parm.ParameterName == parameterName)
						return parm;
				}
				// Not found
				return null;
			}
		}
	}
}
