/*
 * Pairs two values of any two types in one struct.
 */
using UnityEngine;


public struct Args<T1, T2>
{
    public T1 t1;
    public T2 t2;
    public Args(T1 t1, T2 t2)
    {
        this.t1 = t1;
        this.t2 = t2;
    }
}
