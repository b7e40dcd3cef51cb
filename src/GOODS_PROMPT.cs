/*
 * Prompt kinds with one real value. MAX equals 1, the count.
 */
using UnityEngine;

public enum GOODS_PROMPT
{
    SOLUTION,   //解决方案
    MAX
}
