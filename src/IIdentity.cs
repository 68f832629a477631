/*
 * Gives implementers a single integer id accessor.
 */
using UnityEngine;

public interface IIdentity
{
    int GetId();
}
