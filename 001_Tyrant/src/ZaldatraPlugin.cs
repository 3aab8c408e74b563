using System;

using System.Runtime.InteropServices;

using UnityEngine;

   

public class ZaldatraPlugin

{

   

   public static readonly string app_id = "YOUR_FACEBOOK_APP_ID";

   public static readonly string display_name = "Tyrant Unleashed";

   

   //iOS

#if UNITY_IPHONE && !UNITY_EDITOR

   

   [DllImport("__Internal")]

   private static extern string _GetIDFV();

   

   [DllImport("__Internal")]

   private static extern string _GetIDFA();

#endif

   

   public static string GetIDFV()

   {

      if (Application.platform == RuntimePlatform.IPhonePlayer)

      {

         #if UNITY_IPHONE && !UNITY_EDITOR

         return _GetIDFV();

         #endif

      }

      return String.Empty;

   }

   

   public static string GetIDFA()

   {

      if (Application.platform == RuntimePlatform.IPhonePlayer)

      {

         #if UNITY_IPHONE && !UNITY_EDITOR

         return _GetIDFA();

         #endif

      }

      return String.Empty;

   }

   

}
