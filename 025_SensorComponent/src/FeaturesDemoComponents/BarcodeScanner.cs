/*
 * Keeps one shared BarcodeReader in the ObjectStore under a fixed key, so every caller of these
 * static members uses the same reader until Clear removes it. GetInstance creates it on first use
 * and starts its threaded read. The properties and TurnScanner go through GetInstance, and they
 * log and swallow any exception, including the one raised when no reader could be created.
 */
#region Using Directives

using System;

using Intermec.Components;
using Intermec.DataCollection;

#endregion

namespace FeaturesDemoComponents
{
  public class BarcodeScanner
  {
    private const string barcodeReaderName = "FeaturesDemoComponents.BarcodeReader";

    /// <summary>
    /// Backed by the ObjectStore rather than a field, so each read fetches the stored object again
    /// and the setter replaces it. Null means no reader exists yet.
    /// </summary>
    private static BarcodeReader Instance
    {
      get
      {
        return (BarcodeReader)ObjectStore.Get(barcodeReaderName);
      }

      set
      {
        ObjectStore.Set(barcodeReaderName, value);
      }
    }

    public static bool ScannerEnable
    {
      get
      {
        try
        {
          return GetInstance().ScannerEnable;
        }
        catch (Exception e)
        {
          DebugLog.Write(e);
          // False here covers both a reader that could not be created and a failed read of the
          // property.
          return false;
        }
      }

      set
      {
        try
        {
          GetInstance().ScannerEnable = value;
        }
        catch (Exception e)
        {
          DebugLog.Write(e);
        }
      }
    }


    public static void TurnScanner(bool scannerOn)
    {
      try
      {
        GetInstance().ScannerOn = scannerOn;
      }
      catch (Exception e)
      {
        DebugLog.Write(e);
      }
    }


    #region static operations

    /// <summary>
    /// An existing reader is returned unchanged, so the arguments of the other overloads only take
    /// effect on first creation. The reader is stored before ThreadedRead is called, so if that
    /// call throws, later calls return the stored reader without retrying it. If construction
    /// throws, null is returned.
    /// </summary>
    public static BarcodeReader GetInstance()
    {
      if (Instance == null)
      {
        try
        {
          Instance = new BarcodeReader();
          Instance.ThreadedRead(true);
        }
        catch (Exception e)
        {
          DebugLog.Write(e);
        }
      }
      return Instance;
    }

    public static BarcodeReader GetInstance(string DeviceName)
    {
      if (Instance == null)
      {
        try
        {
          Instance = new BarcodeReader(DeviceName);
          Instance.ThreadedRead(true);
        }
        catch (Exception e)
        {
          DebugLog.Write(e);
        }
      }
      return Instance;
    }

    public static BarcodeReader GetInstance(uint BufSize)
    {
      if (Instance == null)
      {
        try
        {
          Instance = new BarcodeReader(BufSize);
          Instance.ThreadedRead(true);
        }
        catch (Exception e)
        {
          DebugLog.Write(e);
        }
      }
      return Instance;
    }

    public static BarcodeReader GetInstance(string DeviceName, uint BufSize)
    {
      if (Instance == null)
      {
        try
        {
          Instance = new BarcodeReader(DeviceName, BufSize);
          Instance.ThreadedRead(true);
        }
        catch (Exception e)
        {
          DebugLog.Write(e);
        }
      }
      return Instance;
    }

    #endregion static operations

    #region clear

    /// <summary>
    /// Disposes and removes the reader, so the next GetInstance builds and starts a new one. Does
    /// nothing when no reader exists.
    /// </summary>
    public static void Clear()
    {
      if (Instance != null)
      {
        Instance.Dispose();
        Instance = null;
      }
    }

    #endregion clear
  }
}
