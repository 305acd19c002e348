/*
 * Replaces every character other than ASCII letters, digits, '.', '_' and '-' with an underscore,
 * keeping the length.
 */
using System;
using System.Linq;

namespace dorteTro.Tools
{
    public static class FileNameCorrection
    {
        static Char[] Allowed = new char[] {'.', '_', '-'};

        public static string CorrectFileName(string Name) {
          Char[] chars = Name.ToCharArray();
          for(int i = 0; i < chars.Length; i++) {
          
            if(chars[i] >= '0' && chars[i]<= '9')
              continue;
            
            if(chars[i] >= 'A' && chars[i]<= 'Z')
              continue;

            if(chars[i] >= 'a' && chars[i]<= 'z')
              continue;

            if(Allowed.Contains(chars[i]))
              continue;
            
            // For example "Mein Bild ä.png" becomes "Mein_Bild__.png".
            chars[i] = '_';
          }
          return new string(chars);
        }
    }
}
