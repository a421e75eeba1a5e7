/*
 * Callback invoked with the tree element that was clicked.
 */
using UnityEngine;

public delegate void TreeElementClickedDelegate(TreeElement element);
