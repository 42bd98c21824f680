/*
 * Component for an object that also has a CustomTagText; it holds a two-argument string delegate,
 * and Awake does nothing.
 */
using UnityEngine;
using System;

namespace NorbeMex
{
	[RequireComponent(typeof(CustomTagText))]
	public class TagDataSupport : MonoBehaviour
	{
		/// <summary>
		/// url loader. 
		/// </summary>
		public Func<string, string, string> urlLoader;


		void Awake()
		{
		}
	}
}
