/*
 * Declares an empty class that has no members of any kind.
 */
using UnityEngine;

public class IOSUtils {
}
