/*
 * Empty class with no members; nothing here serializes data.
 */
using UnityEngine;

public class DataPrefsSerializer {
}
