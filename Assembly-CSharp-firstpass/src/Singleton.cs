/*
 * Generic lazy singleton base: the first read of Instance builds the one SingletonClass object
 * with its public parameterless constructor, and every later read returns that same object.
 */
using UnityEngine;

/// <summary>
/// Singleton Template
/// </summary>
/// <typeparam name="SingletonClass">Class where we will be using code based on singleton design pattern</typeparam>
public abstract class Singleton<SingletonClass> where SingletonClass : class, new()
{
    private static SingletonClass s_instance;

    public static SingletonClass Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new SingletonClass();

            return s_instance;
        }
    }

    protected internal Singleton()
    {
    }

    private Singleton(Singleton<SingletonClass> copy_object)
    {
    }
}
