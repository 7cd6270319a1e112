/*
 * Declares an empty class with no members and no behaviour.
 */
using UnityEngine;

class EmptyScript {
}
