/*
 * Empty base for the per-component snapshots that reset components record and restore.
 */
using UnityEngine;

public abstract class ResetInfo
{

}
