/*
 * Adds no members to ConfirmMenuRoot and keeps all of its behaviour.
 */
using UnityEngine;

public class ConfirmCharaMake : ConfirmMenuRoot
{
}
