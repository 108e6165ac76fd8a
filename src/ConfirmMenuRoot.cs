/*
 * A MenuRoot subclass with no members of its own, so it behaves exactly as MenuRoot.
 */
using UnityEngine;

public class ConfirmMenuRoot : MenuRoot
{

}
