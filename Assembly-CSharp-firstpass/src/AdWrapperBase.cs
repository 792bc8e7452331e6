/*
 * Abstract ScriptableObject base for ad adapters; AdSystemCore picks an adapter by comparing
 * get_identity with a platform name and passes it banner or interstitial parameter tables.
 */
using System.Collections;

using UnityEngine;

public abstract class AdWrapperBase : ScriptableObject, IAdWrapper
{
    public abstract string get_identity();
    public abstract void initialize(string callback_handler);
    public abstract void shutdown();

    public abstract void enable_test_mode();

    public abstract void create_platform_banner(Hashtable value_table);
    public abstract void create_platform_interstitial(Hashtable value_table);
}
