/*
 * Advert record; only type, target, intro and img are public.
 */
using UnityEngine;

public class HAdvertiseAppLogin
{
    private string typeApk;
    public string type;
    public string target;
    public string intro;
    public string img;
    private int sort;
    private string memo;

}
