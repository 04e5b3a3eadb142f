/*
 * Declares an empty class in namespace Base with only a parameterless constructor.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

namespace Base
{
	public class Object
	{
		public Object()
		{
		}
	}
}
