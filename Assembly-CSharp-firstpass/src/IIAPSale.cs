using UnityEngine;

/**
 * Interface for T.O.A.T. components
 * that require tracking of the date
 * after which they are temporarily
 * unavailable.
 */
public interface IIAPSale
{
    string SaleName { get; }
}
