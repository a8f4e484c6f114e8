/*
 * Logs a series of labelled results while editing characters of a string of zeros through a char
 * array. Each edit writes '1' into the array, and a new string is built from it to show the
 * change. Main is empty.
 */
using UnityEngine;

[System.Serializable]
public class Zzz_Test : MonoBehaviour{
public virtual void Start (){
string str = "00000000000000000000000000" ;
Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition("A: " , str)) ;
Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition("B: " , str[3])) ;
char[] charArray = str.ToCharArray() ;
// Indexing the one-character literal at 0 gives the char '1'.
charArray[1]  = "1" [0] ;
string data = new string(charArray) ;
Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition("C: " , data)) ;
// Index 25 is the highest one written, so the string must have at least 26 characters.
charArray[25]  = "1" [0] ;
Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition("D: " , new string(charArray))) ;
    // i runs from 3 to 28, so i - 3 sets indices 0 through 25 to '1'.
    for ( int i = 3 ; i < 29 ; i++ ) { 
charArray[i - 3]  = "1" [0] ;
    }
data = new string(charArray) ;
// JEJ is logged only when the rebuilt string equals the all-ones literal.
if ( data == "11111111111111111111111111" ) { 
Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition("JEJ: " , data)) ;
}
}
public virtual void Main (){
}
}
