/*
 * AdNetwork subclass that only reports its name as CHARTBOOST.
 */
using ChartboostSDK;
using UnityEngine;

public class ChartboostNetwork : AdNetwork {

    public override string Name() {
        return "CHARTBOOST";
    }
}
