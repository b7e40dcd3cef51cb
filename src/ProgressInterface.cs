/*
 * Sealed page adding nothing; all behaviour comes from InterfacePage.
 */
using UnityEngine;

public sealed class ProgressInterface : InterfacePage
{

}
