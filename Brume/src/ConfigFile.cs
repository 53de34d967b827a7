using System;
using System.IO;
using System.Collections;

//class to save and load a config file
namespace Brume
{
   /// <summary>
   /// Key-value pairs share one flat list, with keys at even positions and each value right after
   /// its key. The order of first insertion is kept on save.
   /// </summary>
   public class ConfigFile {
      //Storing Info
      ArrayList entries = new ArrayList(); //Keys - Values stored here (keys at even, values at odds)
      String filename;
   
      public String this[String key] {
         get {
            // Linear, case-sensitive search. The first match wins, and a missing key gives null.
            for (int i=0; i < entries.Count; i+=2) {
               if (entries[i].Equals(key)) {
                  return (String) entries[i+1];
               }
            }
         
            return null;
         }
         set {
            // Every matching pair is updated, and a new key is appended. The value is trimmed, so
            // a null value throws.
            bool isPresent = false;
            for (int i=0; i < entries.Count; i+=2) {
               if (entries[i].Equals(key)) {
                  entries[i+1] = value.Trim();
                  isPresent = true;
               }
            }
            if (!isPresent) {
               entries.Add(key.Trim());
               entries.Add(value.Trim());
            }
         } //set
      }//value
   
   
   //loads the specified file
      public void load(String file) {
         // Entries are appended without clearing, so loading twice leaves duplicates that the
         // getter shadows with the first. File.Open throws if the file is missing.
         filename = file;
         FileStream f = File.Open(filename, FileMode.Open);
         StreamReader sr = new StreamReader(f);
         String s = null;
         while ((s = sr.ReadLine()) != null) {
            if (s.IndexOf('=') != -1) {
               // Splits at the first '=', so values may contain '='. Lines without '=' are dropped
               // and will not be written back.
               String left =s.Substring(0,s.IndexOf('='));
               String right = s.Substring(s.IndexOf('=')+1);
               entries.Add(left.Trim());
               entries.Add(right.Trim());
            }
         } //while
      
         sr.Close();
      }//load
    
    //save to the same file
      public void save() {
         // Uses the name from the last load. Before any load it is null, and File.Open throws.
         save(filename);
      }//save
    
   //saves to a specified file
      public void save(String file) {
         // FileMode.Create replaces the whole file.
         FileStream fs = File.Open(file,FileMode.Create);
         StreamWriter sw = new StreamWriter(fs);
         for (int i=0; i < entries.Count; i+=2) {
            string left = (string)entries[i];
            string right =(string) entries[i+1];
            sw.WriteLine(left+"="+right);
         }
         sw.Close();
      }//save
   }//class
}//namespace
