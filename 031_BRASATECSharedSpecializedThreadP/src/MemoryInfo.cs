/*
 * Reads machine memory figures through WMI, and each property runs its own Win32_OperatingSystem
 * query on every access, with no caching. Every getter takes the first object the query returns
 * and multiplies the named kilobyte property by 1024 to get bytes. It returns 0 when the query
 * yields nothing or anything in it throws, so callers cannot tell a failed read from a true zero.
 * The pool's workers compare AvailableVirtualMemory against queued estimates.
 */
using System;
using System.Management;

namespace BRASATEC.Shared.SpecializedThreadPool
{
   internal static class MemoryInfo
   {
      public static long TotalPhysicalMemory
      {
         get
         {
            try
            {
               var objectQuery = new ObjectQuery("Select * from Win32_OperatingSystem");

               using (var managementObjectSearcher = new ManagementObjectSearcher(objectQuery))
               {
                  foreach (var managementObject in managementObjectSearcher.Get())
                  {
                     // Win32_OperatingSystem reports this in kilobytes, so 8,388,608 KB becomes
                     // 8,589,934,592 bytes. Because the return is inside the loop, only the first
                     // result is read.
                     return (Convert.ToInt64(((ManagementObject)managementObject).Properties["TotalVisibleMemorySize"].Value) * 1024);
                  }
               }
            }
            catch
            {
            }

            return 0;
         }
      }

      public static long AvailablePhysicalMemory
      {
         get
         {
            try
            {
               var objectQuery = new ObjectQuery("Select * from Win32_OperatingSystem");

               using (var managementObjectSearcher = new ManagementObjectSearcher(objectQuery))
               {
                  foreach (var managementObject in managementObjectSearcher.Get())
                  {
                     // FreePhysicalMemory is also in kilobytes, so the same 1024 factor applies.
                     return (Convert.ToInt64(((ManagementObject)managementObject).Properties["FreePhysicalMemory"].Value) * 1024);
                  }
               }
            }
            catch
            {
            }

            return 0;
         }
      }

      public static long TotalVirtualMemory
      {
         get
         {
            try
            {
               var objectQuery = new ObjectQuery("Select * from Win32_OperatingSystem");

               using (var managementObjectSearcher = new ManagementObjectSearcher(objectQuery))
               {
                  foreach (var managementObject in managementObjectSearcher.Get())
                  {
                     return (Convert.ToInt64(((ManagementObject)managementObject).Properties["TotalVirtualMemorySize"].Value) * 1024);
                  }
               }
            }
            catch
            {
            }

            return 0;
         }
      }

      public static long AvailableVirtualMemory
      {
         get
         {
            try
            {
               var objectQuery = new ObjectQuery("Select * from Win32_OperatingSystem");

               using (var managementObjectSearcher = new ManagementObjectSearcher(objectQuery))
               {
                  foreach (var managementObject in managementObjectSearcher.Get())
                  {
                     return (Convert.ToInt64(((ManagementObject)managementObject).Properties["FreeVirtualMemory"].Value) * 1024);
                  }
               }
            }
            catch
            {
            }

            // A zero from a failed read makes every work item with a positive estimate wait in the
            // pool until a later read succeeds.
            return 0;
         }
      }
   }
}
