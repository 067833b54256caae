/*
 * Recursive depth-first searches of a GameObject hierarchy that include the starting object
 * itself.
 */
using UnityEngine;

using System.Collections;

public class GameObjectUtils : MonoBehaviour
{
  /// <summary>
  /// Returns the first object with the given name in pre-order (parent before children, children in
  /// index order), or null when none matches.
  /// </summary>
  public static GameObject findChildNamed(string name, GameObject current) {
	  if (current.name == name) {
	    return current;
	  }
	  
	  for (int i = 0; i < current.transform.GetChildCount(); i++) {
	    GameObject child = findChildNamed(name, current.transform.GetChild(i).gameObject);
	    if (child != null) {
	      return child;
	    }
	  }

	  return null;
  }	
	
  /// <summary>
  /// Appends every object with the tag to list in pre-order; the list is never cleared here.
  /// </summary>
  public static void findChildrenWithTag(string tag, GameObject current, ArrayList list) {
	  if (current.tag == tag) {
	    list.Add(current);
	  }
	  
	  for (int i = 0; i < current.transform.GetChildCount(); i++) {
	    findChildrenWithTag(tag, current.transform.GetChild(i).gameObject, list);
	  }
  }
  
}
