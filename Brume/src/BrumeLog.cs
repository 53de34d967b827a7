/*
 * Writes timestamped lines to Brume.log in the working folder, each tagged with a level and a
 * caller. A fixed level decides which is* flags are on. error, info, debug and kernel each check
 * their flag, ask allowed about the caller, build the line and pass it to log. log opens, appends
 * and closes the file for every line. At the starting level of INFO, error and info write, while
 * debug and kernel write nothing.
 */
using System;
using System.Collections;

namespace Brume
{
	public class BrumeLog
	{
	    /// <summary>
	    /// Each level is a power of two, and a higher value means more detail. A flag below is on
	    /// when level is at least that value.
	    /// </summary>
	    private static int KERNEL = 64;
	    private static int DEBUG = 32;
	    private static int INFO  =16;
	    private static int WARN = 8;
	    private static int ERROR = 4;
	    private static int FATAL = 2;
	    private static int NOLOG = 0;
	    
	    /// <summary>
	    /// Starts at INFO, so isInfo, isWarn, isError, isFatal and isNolog are true, while isDebug
	    /// and isKernel are false.
	    /// </summary>
	    private static int level = INFO;
	    
	    /// <summary>
	    /// The flags are computed once, when the class is first used, from level's starting value.
	    /// Being public fields, callers can also set them directly to turn a level on or off.
	    /// </summary>
	    public static bool isKernel = level >= KERNEL;	
	    public static bool isDebug = level >= DEBUG;	
	    public static bool isInfo = level >= INFO;
	    public static bool isWarn = level >= WARN;
	    public static bool isError = level >= ERROR;
	    public static bool isFatal = level >= FATAL;
	    public static bool isNolog = level >= NOLOG;
	    
	    
	    private static string file = "Brume.log";

	    
       /// <summary>
       /// Synchronized on the class, so lines written from several threads never interleave. The
       /// file is opened in append mode and closed after each line, and FileShare.ReadWrite lets
       /// other programs read it in the meantime. The timestamp is written right before str, which
       /// begins with a space.
       /// </summary>
       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
       public static void log(string str)
       {
            System.IO.StreamWriter sw = new System.IO.StreamWriter( new System.IO.FileStream (file, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite));
            sw.Write(DateTime.Now.ToString());
            sw.WriteLine(str);      
            sw.Flush();
	        sw.Close();
	    }
	    
	    public static bool allowed(System.Object caller) {	       
	        // The list is built empty on every call, so every non-null caller passes through the
	        // Count check. Only a non-empty list would limit output to callers whose short type
	        // name is in it.
	        ArrayList allowed = new ArrayList();	        
	        // empty means all
	        
	        if (caller != null) {
	            if (allowed.Contains(caller.GetType().Name)) {
	                return true;
	            }
	            if (allowed.Count == 0) {
	                return true;
	            }
	        }
	        else {
	           return true; 
	        }
	        
	        return false;
	    }
	    
	    //caller can be any type, use System.object
	    public static void error(System.Object caller, String str)
	    {
	        if (isError)
	        {
	            if (allowed(caller)) {
	                // An object caller gives a line such as " ERROR  - BrumeDebug: text". A string
	                // caller is written as it is, any other object by its type name without
	                // namespace, and a null caller leaves out both the name and the colon.
	                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append(" ERROR  - ");
                    if (caller != null) {
                        if (caller is string) {
                            sb.Append(caller);
                        }
                        else {
		                    sb.Append(caller.GetType().Name);
		                }
                        sb.Append(": ");
                    }
                    sb.Append(str);
                    log(sb.ToString());
	            }
	        }
		}
		
		public static void info(System.Object caller, String str)
	    {
	        if (isInfo)
	        {
	            if (allowed(caller)) {
	                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append(" INFO   - ");
                    if (caller != null) {
                        if (caller is string) {
                            sb.Append(caller);
                        }
                        else {
		                    sb.Append(caller.GetType().Name);
		                }
                        sb.Append(": ");
                    }
                    sb.Append(str);
                    log(sb.ToString());
	            }
	        }
		}
	    
	    
	    public static void debug(System.Object caller, String str)
	    {
	        // Off at the starting level, so debug lines are dropped before any formatting.
	        if (isDebug)
	        {
	            if (allowed(caller)) {
	                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append(" DEBUG  - ");
                    if (caller != null) {
                        if (caller is string) {
                            sb.Append(caller);
                        }
                        else {
		                    sb.Append(caller.GetType().Name);
		                }
                        sb.Append(": ");
                    }
                    sb.Append(str);
                    log(sb.ToString());
	            }
	        }
		}
	    
	    public static void kernel(System.Object caller, String str)
	    {
	        if (isKernel)
	        {
	            if (allowed(caller)) {
	                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append(" KERNEL - ");
                    if (caller != null) {
                        if (caller is string) {
                            sb.Append(caller);
                        }
                        else {
		                    sb.Append(caller.GetType().Name);
		                }
                        sb.Append(": ");
                    }
                    sb.Append(str);
                    log(sb.ToString());
	            }
	        }
		}
		
	}//class BrumeLog
}//namespace brume
