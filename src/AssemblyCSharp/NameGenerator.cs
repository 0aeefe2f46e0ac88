/*
 * Builds random names from alternating vowels and consonants; Start logs ten first-last pairs.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class NameGenerator : MonoBehaviour 
	{
		void Start () 
		{
			for(int i=0;i<10;i++)
			{
				// Integer Random.Range excludes its maximum, so first names use length 4–6 and
				// last names 6–8.
				string firstname = generateName(Random.Range(4,7));
				string lastname = generateName(Random.Range(6,9));
				Debug.Log(firstname + " " + lastname);
			}
		}

		public static string generateName(int length)
		{
			string[] consonants = {"b","c","d","f","g","h","j","k","l","m","n","p","q","r","s","sh","z","zh","t","v","w","x","y"};
			string[] vowels = {"a","e","i","o","u"};

			string[] buffer = new string[length];

			bool consonant;

			int rand = Random.Range(0,2);

			if(rand == 1)
			{
				consonant = true;
			}
			else
			{
				consonant = false;
			}
			consonant = false;
			// Index 0 stays null, which string.Join writes as empty, so length 4 yields three
			// pieces, vowel-consonant-vowel, e.g. "Ashe".
			for(int i=1;i<length;i++)
			{
				if(consonant)
				{
					buffer[i] = consonants[Random.Range(0, consonants.Length)];
					consonant = false;

				}
				else
				{
					buffer[i] = vowels[Random.Range(0, vowels.Length)];
					consonant = true;
				}
			}
			buffer[1] = buffer[1].ToUpper();

			return string.Join(string.Empty, buffer);
		}
	}
}
