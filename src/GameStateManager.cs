/*
 * Runs a phase state machine for subclasses, which supply FrInit, FrClose and FrUpdate for integer
 * phases. FrGoToPhase only records a request. The next Update carries it out: it closes the
 * current phase, remembers it as previous, switches, initialises the new phase, and then keeps
 * calling FrUpdate for the current phase every frame. Phases start at -1, so until a request
 * arrives FrUpdate(-1) runs each frame.
 */
using System;
using System.IO;
using UnityEngine;

public abstract class GameStateManager : MonoBehaviour {

    protected GameStateManager()
    {
    }

    void Awake()
    {

    }

	// Use this for initialization
	void Start ()
    {
    }

    // Update is called once per frame
    void Update()
    {
        try
        {
            // Example: in phase 2, FrGoToPhase(5) makes the next frame call FrClose(2), set
            // previous to 2 and current to 5, then call FrInit(5) and FrUpdate(5).
            if (bChangePhase)
            {
                bChangePhase = false;

                if (!bSkipClose)
                    FrClose(nPhaseCurrent);

                if (!bIgnorePrevious)
                    nPhasePrevious = nPhaseCurrent;
                nPhaseCurrent = nPhaseNext;
                if (!bSkipInit)
                    FrInit(nPhaseCurrent);

                // True only on the frame of a switch and reset on later frames; FrIsInitPhase
                // reports this flag.
                bPhaseInit = true;

                // If FrInit asked for yet another phase, FrUpdate is skipped this frame and the
                // new request is handled on the next frame.
                if (nPhaseNext != nPhaseCurrent)
                    bSkipPhase = true;
            }
            else
                bPhaseInit = false;

            if (bSkipPhase)
            {
                bSkipPhase = false;
            }
            else
                FrUpdate(nPhaseCurrent);
        }
        catch (IOException e)
        {
            // Only IOException is caught and logged as "phase:exception"; other exceptions
            // propagate out of Update.
            exceptionCaught(e, nPhaseCurrent);
        }
    }

    /// <summary>
    /// フレーム管理切り替え
    /// </summary>
    public void FrGoToPhase(int phase)
    {
        FrGoToPhase(phase, false, false, false);
    }


    public void FrGoToPhase(int phase, bool skipInit, bool skipClose, bool ignorePrevious)
    {
        bChangePhase = true;
        nPhaseNext = phase;
        bSkipInit = skipInit;
        bSkipClose = skipClose;
        bIgnorePrevious = ignorePrevious;
    }

    public bool FrIsInitPhase()
    {
        return bPhaseInit;
    }

    public int FrGetCurrentPhase()
    {
        return nPhaseCurrent;
    }

    public int FrGetPreviousPhase()
    {
        return nPhasePrevious;
    }

    public int FrGetNextPhase()
    {
        return nPhaseNext;
    }

    public static void exceptionCaught(Exception e, int phase)
    {
        string msg = phase + ":" + e;
        Debug.Log(msg);
    }

    protected abstract void FrInit(int phase);
    protected abstract void FrClose(int phase);
    protected abstract void FrUpdate(int phase);
    public abstract void FrFree();

    private bool bPhaseInit = false;

    private bool bSkipPhase = false;
    private bool bSkipInit = false;
    private bool bSkipClose = false;
    private bool bIgnorePrevious = false;
    private bool bChangePhase = false;

    private int nPhasePrevious = -1;
    private int nPhaseCurrent = -1;
    private int nPhaseNext = -1;
};
