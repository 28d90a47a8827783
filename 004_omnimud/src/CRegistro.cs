/*
 * Stores and reads the client's configuration under REGPATH in the current user's registry. It
 * holds muds, characters tied to a mud, and per-character aliases, triggers, paths and options,
 * plus movements at mud or character level, mud path dictionaries and one personal-info record.
 * Muds and characters are subkeys named by a random 30-letter id, and a character points to its
 * mud through its mud value. List data lives in multi-string values whose entries join fields with
 * REG_SEPARATOR; every add, modify or remove reads the whole list, edits it in memory and rewrites
 * the value. Lookups report absence with null and failures with false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Windows.Forms;
namespace omnimud {
   /// <summary>
   /// Holds no state of its own besides constants: every call opens and closes registry keys
   /// itself, so no two calls share cached data and each lookup lists the relevant subkeys again.
   /// </summary>
   public static class CRegistro {//Nos interesa crearla estática, de esta forma no es necesario que trabajemos con instancias de la misma, porque en todo el momento trabajará 
   //con la clave de registro referentende a lo que tratemos en el momento. Además podrá usarse en cualquier componente que implementemos.
      public const string REGPATH = "Software\\PriverexSoftware\\omnimud\\";
      /// <summary>
      /// Field delimiter inside each stored string entry; a field that contains it would split into
      /// extra fields when read back, which CountainRegSeparator can check beforehand.
      /// </summary>
      public const char REG_SEPARATOR='æ';
      /// <summary>
      /// Writes an integer as a DWORD value; CreateSubKey builds any missing keys along the path,
      /// and any exception becomes false instead of propagating to the caller.
      /// </summary>
      public static bool SaveSetting(string section,string value,int setting){
         RegistryKey k=null;
         try{
            k=Registry.CurrentUser.CreateSubKey(CRegistro.REGPATH+section);
            k.SetValue(value,setting,RegistryValueKind.DWord);
            return true;
         }catch(Exception){
            return false;
         }finally{
            if(k!=null)
               k.Close();
         }          
      }
      /// <summary>
      /// String counterpart of the DWORD overload, with the same key creation, error and closing
      /// rules.
      /// </summary>
      public static bool SaveSetting(string section,string value,string setting){
         RegistryKey k=null;
         try{
            k=Registry.CurrentUser.CreateSubKey(CRegistro.REGPATH+section);
            k.SetValue(value,setting,RegistryValueKind.String);
            return true;
         }catch(Exception){
            return false;
         }finally{
            if(k!=null)
               k.Close();
         }         
      }      
      /// <summary>
      /// A missing key and a missing value both come back as an empty string.
      /// </summary>
      public static string GetSetting(string section,string value){
         return GetSetting(section,value,"");
      }
      /// <summary>
      /// Returns sDefault when the key is absent or the value is not there: a missing value makes
      /// GetValue return null, so ToString throws, the empty catch swallows it and result keeps
      /// sDefault. Stored DWORDs come back as decimal text, e.g. a port stored as 4000 reads as
      /// "4000".
      /// </summary>
      public static string GetSetting(string section,string value,string sDefault){
         RegistryKey k=Registry.CurrentUser.OpenSubKey(CRegistro.REGPATH+section);   
         string result=sDefault;
         if(k!=null){
            try{
               result=k.GetValue(value).ToString();
            }catch(Exception){
            }finally{
               k.Close();         
            }   
         }
         return result;
      }
      /// <summary>
      /// Returns null both when the key does not exist and when it has no subkeys, so callers treat
      /// null as the single 'none' case and never receive an empty array.
      /// </summary>
      public static string[] GetSubkeys(string clave){
         RegistryKey k=Registry.CurrentUser.OpenSubKey(CRegistro.REGPATH+clave);
         if(k==null)
            return null;
         if(k.SubKeyCount==0){
            k.Close();
            return null;            
         }
         string[]sResult=k.GetSubKeyNames();
         k.Close();
         return sResult;
      }      
      /// <summary>
      /// Deletes seccion\clave only after confirming clave is a direct subkey of seccion; false
      /// when the parent is missing, has no subkeys or lacks that child.
      /// </summary>
      public static bool DeleteKey(string seccion,string clave){
         RegistryKey k=Registry.CurrentUser.OpenSubKey(CRegistro.REGPATH+seccion);
         if(k==null)
            return false;
         if(k.SubKeyCount==0||Array.IndexOf(k.GetSubKeyNames(),clave)==-1){
            k.Close();
            return false;
         }
         // DeleteSubKey is called on the hive root, so the full relative path is rebuilt here; k
         // only served for the existence check.
         Registry.CurrentUser.DeleteSubKey(REGPATH+seccion+"\\"+clave);   
         k.Close();
         return true;
      }
      //************************************************MUDS*
      public static string[] GetMudsIds(){  
         // Mud ids are the subkey names under muds; null means no mud is stored.
         return CRegistro.GetSubkeys("muds");
      }
      /// <summary>
      /// Loads every mud through GetMud, one registry read per field; returns null rather than an
      /// empty collection when there are none.
      /// </summary>
      public static CMudCollection GetMuds(){//Busca todos los muds que hayan en el registrto
         string[]cIds;
         CMudCollection Muds=new CMudCollection();
         if ((cIds=CRegistro.GetMudsIds())==null)
            return null;
         foreach(string id in cIds){
            CMud m=CRegistro.GetMud(id);
            Muds.Add(m);
         }
         return Muds;
      }
      /// <summary>
      /// Linear search that loads each mud and compares names with ==, so matching is exact and
      /// case-sensitive; the first match wins, and null covers no muds, a null name or no match.
      /// </summary>
      public static string GetMudId(string name){
         string[] Ids=GetMudsIds();
         string sResult=null;
         int k;
         if(Ids==null||name==null)
            return null;
         for(k=0;k<Ids.Length;k++){
            CMud md;
            if((md=GetMud(Ids[k])).Name==name){
               sResult=md.ID;
               break;
            }
         }
         return sResult;
      }

      /// <summary>
      /// Resolves the name only after confirming the id exists; AddMud relies on the null result to
      /// know a freshly generated id is unused.
      /// </summary>
      public static string GetMudName(string id){
         string[] Ids=GetMudsIds();
         int k;
         if(Ids==null||(k=Array.IndexOf(Ids,id))==-1)
            return null;
         return GetMud(Ids[k]).Name; 
      }
      /// <summary>
      /// Returns null for a null or unknown id. Each field is a separate GetSetting call: missing
      /// text fields become empty strings while ProcessRules and DefaultCharacter become null, and
      /// the port is parsed from the DWORD's decimal text.
      /// </summary>
      public static CMud GetMud(string id){
         if (id == null)
            return null;
         CMud misMud=new CMud();
         string[] Ids=CRegistro.GetMudsIds();
         if(Ids == null || Array.IndexOf(Ids, id) == -1)
            return null;
         misMud.Name=CRegistro.GetSetting("muds\\"+id,"name");
         misMud.Host=CRegistro.GetSetting("muds\\"+id,"host");
         misMud.Port=Int32.Parse(CRegistro.GetSetting("muds\\"+id,"port"));
         misMud.SaveCommand=CRegistro.GetSetting("muds\\" + id, "SaveCommand");
         misMud.QuitCommand=CRegistro.GetSetting("muds\\" + id, "QuitCommand");
         misMud.SoundDirectory=CRegistro.GetSetting("muds\\" + id, "SoundDirectory");
         misMud.ProcessRule = CRegistro.GetSetting("muds\\"+id,"ProcessRules",null);
         // DefaultCharacter holds a character name, not an id; GetDefaultCharacter turns it back
         // into an id within this mud.
         misMud.DefaultCharacter=CRegistro.GetSetting("muds\\"+id,"DefaultCharacter",null);
         misMud.ID=id;
         return misMud;
        }
         //Borrar el mud indicado, será especialmente importante borrar los personajes asociados al mud pasado en id.
      public static bool DeleteMud(string id,bool DeleteAsociatedCharacters){
         CMud m=CRegistro.GetMud(id);
         string[] Ids;
         if(DeleteAsociatedCharacters){
            if ((Ids=CRegistro.GetCharactersIds())!=null){
               for(int k=0;k<Ids.Length;k++){
                  if(GetCharacter(Ids[k]).Mud==id)
                     DeleteCharacter(Ids[k]);
               }
            }
         }
         return CRegistro.DeleteKey("muds",id);
      }
      /// <summary>
      /// Default overload, which also removes the mud's characters.
      /// </summary>
      public static bool DeleteMud(string id){
         return DeleteMud(id,true);
      }
      /// <summary>
      /// Rejects a name already used by another mud, then draws random ids until one is unused and
      /// writes the mud's values into a new key. Null or empty commands are stored as empty
      /// strings, and the id is also written as a value inside its own key.
      /// </summary>
      public static bool AddMud(string nombre,string host,int puerto,string SaveCommand,string QuitCommand,string ProcessRules,string SoundDirectory){//Añade uno nuevo 
         if(CRegistro.GetMudId(nombre)!=null)//Comprobamos que no haya otro mud con el mismo nombre
            return false;         
         string id;
         // The loop ends on the first id that no existing mud uses.
         do{
            id=GenerateId(30);
         }while(GetMudName(id)!=null);
         RegistryKey k=Registry.CurrentUser.CreateSubKey("Software\\PriverexSoftware\\omnimud\\muds\\"+id);
         k.SetValue("name",nombre,RegistryValueKind.String);
         k.SetValue("host",host,RegistryValueKind.String);
         // The port goes in as a DWORD, which GetMud reads back as decimal text and parses.
         k.SetValue("port",puerto,RegistryValueKind.DWord);
         k.SetValue("SaveCommand",string.IsNullOrEmpty(SaveCommand)?"":SaveCommand,RegistryValueKind.String);
         k.SetValue("QuitCommand",string.IsNullOrEmpty(QuitCommand)?"":QuitCommand,RegistryValueKind.String);
         k.SetValue("ProcessRules",ProcessRules,RegistryValueKind.String);
         k.SetValue("SoundDirectory", SoundDirectory, RegistryValueKind.String);
         k.SetValue ("id",id);
         k.Close();
         return true;
      }
      /// <summary>
      /// Writes one named string value into an existing mud's key; an unknown id gives false before
      /// SaveSetting runs, since SaveSetting would otherwise create the key.
      /// </summary>
      public static bool SetMudValue(string idMud,string valueName,string valueContent){
         string[] mudsIds=CRegistro.GetMudsIds();
         if(mudsIds==null||Array.IndexOf(mudsIds,idMud)==-1)
            return false;
         return CRegistro.SaveSetting("muds\\"+idMud,valueName,valueContent);
      }
      /// <summary>
      /// Integer variant, stored as a DWORD through the other SaveSetting overload.
      /// </summary>
      public static bool SetMudValue(string idMud,string valueName,int valueContent){
         if(Array.IndexOf(CRegistro.GetMudsIds(),idMud)==-1)
            return false;
         return CRegistro.SaveSetting("muds\\"+idMud,valueName,valueContent);
      }
      //**********************************CHARACTERS*
      public static string[] GetCharactersIds(){
         // Character ids are the subkey names under characters; null means none.
         return CRegistro.GetSubkeys("characters");
      }
      /// <summary>
      /// Returns null, not an empty collection, when no character exists.
      /// </summary>
      public static CCharacterCollection GetCharacters(){//Busca todos los personajes que hayan en el registro
         CCharacter c;
         CCharacterCollection Characters=new CCharacterCollection();
         string[] cIds;
         if ((cIds=CRegistro.GetCharactersIds())==null)
            return null;
         foreach(string id in cIds){
            c=CRegistro.GetCharacter(id);
            Characters.Add(c);
         }
         return Characters;
      }
      /// <summary>
      /// Filters all characters by their mud value. Null only when no character exists anywhere; if
      /// characters exist but none belongs to MudID, the result is an empty collection.
      /// </summary>
      public static CCharacterCollection GetCharacters(string MudID){//Busca los personajes que hay en un mud
         CCharacter c;
         CCharacterCollection Characters=new CCharacterCollection();
         string[] cIds;
         if ((cIds=CRegistro.GetCharactersIds())==null)
            return null;
         foreach(string id in cIds){
            c=CRegistro.GetCharacter(id);
            if(c.Mud==MudID)
               Characters.Add(c);
         }
         return Characters;
      }
      /// <summary>
      /// Requires a name not already used in that mud and an existing mud, then creates a key under
      /// a fresh random id. A non-empty password is stored through CEncriptar.CryptString; a null
      /// or empty one is stored as an empty string.
      /// </summary>
      public static bool AddCharacter(string name,string password,string idmud){
         string[]Ids;
         // The duplicate-name check is skipped when no character exists, since nothing can clash.
         if ((Ids=CRegistro.GetCharactersIds())!=null)
            if(CRegistro.GetCharacterId(name,idmud)!=null)//Comprobamos que no haya ningun personaje con ese nombre en el mud seleccionado
               return false;
         if(CRegistro.GetMudName(idmud)==null) //Comprobamos que existe el mud indicado
            return false;
         string id;
         do{
            id=GenerateId(30);
         }while(GetCharacterName(id)!=null);
         RegistryKey k=Registry.CurrentUser.CreateSubKey("Software\\PriverexSoftware\\omnimud\\characters\\"+id);
         k.SetValue("name",name,RegistryValueKind.String);
         k.SetValue("password",string.IsNullOrEmpty(password)?"":CEncriptar.CryptString(password),RegistryValueKind.String);
         k.SetValue("mud",idmud);
         k.SetValue("id",id,RegistryValueKind.String);
         // Ids was read before this character was created, so the new character becomes its mud's
         // default only when no character existed in any mud. SetDefaultCharacter reads the new
         // key's name by id, so it has to follow the name write above.
         if(Ids==null || Ids.Length==0){
            CRegistro.SetDefaultCharacter(idmud,id);
         }
         k.Close();
         return true;         
      }
      /// <summary>
      /// Returns null unless id is among the stored character subkeys, then reads name and mud, and
      /// passes the stored password through CEncriptar.DecryptString.
      /// </summary>
      public static CCharacter GetCharacter(string id){
         string[] Ids=CRegistro.GetCharactersIds();
         CCharacter misPerso=new CCharacter();
         if(Ids==null || Ids.Length==0 || Array.IndexOf(Ids,id)==-1)
            return null;
         RegistryKey k=Registry.CurrentUser.OpenSubKey("Software\\PriverexSoftware\\omnimud\\characters\\"+id);
         misPerso.Name=(string)k.GetValue("name");
         misPerso.Password=CEncriptar.DecryptString((string)k.GetValue("password"));
         misPerso.Mud=(string)k.GetValue("mud");
         misPerso.ID=id;
         k.Close();         
         return misPerso;
      }
      /// <summary>
      /// Finds the character whose name and mud both match exactly, so the same name may exist in
      /// different muds. Null when no characters or no muds exist. Each GetCharacter call lists the
      /// character keys again, so the search costs one listing per character examined.
      /// </summary>
      public static string GetCharacterId(string name,string idmud){
         string[] Ids;
         string sResult=null;
         if((Ids=CRegistro.GetCharactersIds())==null || CRegistro.GetMudsIds()==null)
            return null;
         CCharacter c;
         for(int k=0;k<Ids.Length;k++){
            c=CRegistro.GetCharacter(Ids[k]);
            if(c.Name==name && c.Mud==idmud){	
               sResult=Ids[k];
               break;
            }
         }            
         return sResult;
      }
      /// <summary>
      /// Null for no characters or an unknown id; AddCharacter uses that to accept a generated id.
      /// </summary>
      public static string GetCharacterName(string id){
         string[] Ids=CRegistro.GetCharactersIds();
         int k;
         if(Ids==null)
            return null;         
         else if((k=Array.IndexOf(Ids,id))==-1)
            return null;
         return GetCharacter(Ids[k]).Name; 
      }
      /// <summary>
      /// Clears the mud's default first if it names this character, because GetDefaultCharacter
      /// maps the stored name to an id and can only do so while the key exists. After deletion, if
      /// the mud still has characters, the first one becomes default when it is the only one left
      /// or no default resolves. Returns the key deletion's result alone.
      /// </summary>
      public static bool DeleteCharacter(string id){
         CCharacter c=GetCharacter(id);
         if(c==null)
            return false;
         if(CRegistro.GetDefaultCharacter(c.Mud)==id)
            DeleteDefaultCharacter(c.Mud);
         CCharacterCollection col;
         bool res=CRegistro.DeleteKey("characters",id);
         if((col=GetCharacters(c.Mud))!=null && col.Count>0){
            // E.g. deleting the default of a mud holding A and B leaves only A, count 1, so A
            // becomes default; deleting a non-default among three keeps the existing default,
            // since both conditions are false.
            if(col.Count==1 || CRegistro.GetDefaultCharacter(c.Mud)==null){
               CRegistro.SetDefaultCharacter(c.Mud,col[0].ID);               
            }
         }
         return res;
      }
      /// <summary>
      /// Resolves the id by name within the mud; an unknown pair passes null on, which GetCharacter
      /// rejects, so the result is false.
      /// </summary>
      public static bool DeleteCharacter(string name,string idmud){ 
         return DeleteCharacter(CRegistro.GetCharacterId(name,idmud));
      }
      /// <summary>
      /// Writes one string value into an existing character key; an unknown id gives false, so
      /// SaveSetting never creates a stray key.
      /// </summary>
      public static bool SetCharacterValue(string id, string value, string contenido) {
         if(Array.IndexOf(CRegistro.GetCharactersIds(),id)==-1)
            return false;
         return CRegistro.SaveSetting("characters\\"+id,value,contenido);
      }
      //******************************DEFAULTCHARACTER*
      public static string GetDefaultCharacter(string MudID){
         CMud aux=CRegistro.GetMud(MudID);
         if(aux==null)
            return null;
         return CRegistro.GetCharacterId(aux.DefaultCharacter,MudID);
      }
      /// <summary>
      /// Removes the DefaultCharacter value from the mud key opened writable; a missing value makes
      /// DeleteValue throw, and the method returns false.
      /// </summary>
      public static bool DeleteDefaultCharacter(string MudID){
         if(CRegistro.GetMud(MudID)==null)
            return false;
         RegistryKey k=Registry.CurrentUser.OpenSubKey("Software\\PriverexSoftware\\omnimud\\muds\\"+MudID,true);
         try{
            k.DeleteValue("DefaultCharacter");
            return true;
         }catch(Exception){
            return false;
         }finally{
            if(k!=null)
               k.Close();         
         }
      }
      /// <summary>
      /// Stores the character's name, not its id, as the mud's DefaultCharacter; both the mud and
      /// the character must exist.
      /// </summary>
      public static bool SetDefaultCharacter(string MudId,string CharacterID){
         if(CRegistro.GetMud(MudId)==null)
            return false;
         string name;
         if((name=CRegistro.GetCharacterName(CharacterID))==null)
            return false;
         return CRegistro.SetMudValue(MudId,"DefaultCharacter",name);
      }
      /// <summary>
      /// For every mud with a stored default name, appends the matching character id, growing the
      /// array by one per such mud. Null when no mud exists, an empty array when none has a
      /// default, and an entry is null if its name no longer resolves.
      /// </summary>
      public static string[] GetDefaultCharacters(){
         string[]result=new string[0];
         CMudCollection aux=CRegistro.GetMuds();
         if(aux==null || aux.Count==0)
            return null;
         foreach(CMud m in aux){
            if(!string.IsNullOrEmpty(m.DefaultCharacter)){
               Array.Resize(ref result,result.Length+1);
               result[result.Length-1]=CRegistro.GetCharacterId(m.DefaultCharacter,m.ID);
            }
         }
         return result;
      }
      //**********************************ALIASES*
      public static CAliasCollection GetAliases(string CharacterID){
         RegistryKey rc;
         string[]auxAliases,sPares;
         CAlias alias;
         CAliasCollection result=new CAliasCollection();
         if(CRegistro.GetCharacter(CharacterID)==null){//Si no existe  devolvemos null
            return null;
         }
         rc=Registry.CurrentUser.OpenSubKey("Software\\PriverexSoftware\\omnimud\\characters\\"+CharacterID);
         auxAliases=(string[])rc.GetValue("aliases",null);
         if(auxAliases==null){//Si no hay ningún alias también devolvemos null
            rc.Close();
            return null;
         }
         foreach(string cad in auxAliases){//De lo contrario recorremos todos los alias guardados
            // E.g. an entry "kk", separator, "kill kobold" splits into command "kk" and action
            // "kill kobold".
            sPares=cad.Split(CRegistro.REG_SEPARATOR);
            alias=new CAlias(sPares[0],sPares[1]);
            result.AddAlias(alias);
         }
         rc.Close();
         return result;
      }
      /// <summary>
      /// Looks the command up by key in the sorted collection; the object-key indexer yields the
      /// stored action, which is cast to string to rebuild the alias.
      /// </summary>
      public static CAlias GetAlias(string CharacterID,string command){
         if(string.IsNullOrEmpty(CharacterID) || string.IsNullOrEmpty(command))
            return null;
         CAliasCollection AlCol=CRegistro.GetAliases(CharacterID);
         if(AlCol==null || !AlCol.ContainsKey(command))
            return null;//Si no existe devolvemos null
         return new CAlias(command,(string)AlCol[(object)command]);
      }
      /// <summary>
      /// Replaces the whole aliases value with one entry per alias, in the collection's index
      /// order. An empty collection writes an empty multi-string instead of deleting the value, and
      /// GetAliases then returns an empty collection. Returns false for an unknown character or a
      /// failed write.
      /// </summary>
      public static bool SetAliases(CAliasCollection AlCol,string CharacterID){//Este método se encarga de guardar los alias en el registro
      //Comprueba si existe el personaje
         int k;//Guardamos en un array de string cada elemento de la colección en la forma "comandoæaccion"
         string[] auxCadena=new string[AlCol.Count];
         if(CRegistro.GetCharacter(CharacterID)==null){//Si no existe el personaje devolvemos false
            return false;
         }   
         for(k=0;k<AlCol.Count;k++){//Colocamos la colección en el array auxiliar
            CAlias a=AlCol[k];
            auxCadena[k]=a.Command+CRegistro.REG_SEPARATOR+a.Action;
         }   
         // The key must be opened writable for SetValue; the GetCharacter check above ensures it
         // exists.
         RegistryKey k2=Registry.CurrentUser.OpenSubKey ("Software\\PriverexSoftware\\omnimud\\characters\\"+CharacterID, true);
         try{
            k2.SetValue("aliases",auxCadena,RegistryValueKind.MultiString);//Guardamos la variable aliases en el registro con todos los alias en el formato comandoæaccion
            return true;//Ya no tenemos nada más que hacer, devolvemos cierto
         }catch(Exception){
            return false;
         }finally{
            (k2).Close();//Cerramos la clave con la que modificabamos el registro
         }
      }
      /// <summary>
      /// Refuses a command that already has an action; otherwise appends and rewrites the full
      /// list. A character with no aliases value starts from an empty collection. An unknown
      /// character also gives null here, but SetAliases then returns false.
      /// </summary>
      public static bool AddAlias(CAlias al,string CharacterID){
         CAliasCollection alcol=CRegistro.GetAliases(CharacterID);
         if(alcol==null)//Si es null no hay alias y creamos la colección
            alcol=new CAliasCollection();
         else if(alcol[(object)al.Command]!=null)//El alias ya existe y devolvemos false
            return false;
         alcol.AddAlias(al);//Añadimos el alias a la colección
         return CRegistro.SetAliases(alcol,CharacterID); //Drv el resultado          
      }
      /// <summary>
      /// False when the character, its aliases or that command is missing; otherwise the list is
      /// rewritten without the command.
      /// </summary>
      public static bool RemoveAlias(string command,string CharacterID){//Elimina del registro el alias command del personaje
         CAliasCollection alcol=CRegistro.GetAliases(CharacterID);//Obtenemos todos los alias
         if(alcol==null || alcol[(object)command]==null)//Si no existe el personaje o bien el alias command devolvemos false
            return false;
         alcol.RemoveAlias(command); //Si existe eliminamos el alias de la colección
         return CRegistro.SetAliases(alcol,CharacterID); //Drv el resultado
      }
      /// <summary>
      /// Removes by the alias's command only; its action is not compared.
      /// </summary>
      public static bool RemoveAlias(CAlias al,string CharacterID){//eliminamos un alias              
         return CRegistro.RemoveAlias(al.Command,CharacterID);
      }   
      /// <summary>
      /// Replaces the action stored for an existing command through the SortedList indexer, keeping
      /// the key, then rewrites the whole list.
      /// </summary>
      public static bool ModifyAlias(string command,string NewAction,string CharacterID){//Modifica un alias
         CAliasCollection alcol=CRegistro.GetAliases(CharacterID);//Miramos si existe el personaje y el alias en cuestión, si no devolvemos false
         if(alcol==null || alcol[(object)command]==null)
            return false;
         ((SortedList)alcol)[command]=NewAction;
         return CRegistro.SetAliases(alcol,CharacterID);//Drv el resultado 
      }
      //***********************************TRIGGERS*
      public static CTriggerCollection GetTriggers(string CharacterID){
         RegistryKey rc;
         string[]auxTriggers,sPares;
         CTrigger trigger;
         CTriggerCollection result=new CTriggerCollection();
         if(CRegistro.GetCharacter(CharacterID)==null){//Si no existe  devolvemos null
            return null;
         }
         rc=Registry.CurrentUser.OpenSubKey("Software\\PriverexSoftware\\omnimud\\characters\\"+CharacterID);
         auxTriggers=(string[])rc.GetValue("triggers",null);
         if(auxTriggers==null){//Si no hay ningún trigger también devolvemos null
            rc.Close();
            return null;
         }
         foreach(string cad in auxTriggers){//De lo contrario recorremos todos los triggers guardados
            sPares=cad.Split(CRegistro.REG_SEPARATOR);
            // Field order: 0 name, 1 happen, 2 action, 3 sound, 4 action type, 5 enabled, 6 case
            // sensitive, 7 use regex, 8 regex type, 9 guid, 10 signature. Empty action, sound,
            // guid or signature become null, matching SetTriggers writing null as empty.
            if(sPares.Length==9 || sPares.Length==10 || sPares.Length==11){
               trigger =new CTrigger(sPares[0],sPares[1],string.IsNullOrEmpty(sPares[2])?null:sPares[2],string.IsNullOrEmpty(sPares[3])?null:sPares[3],
				(CTrigger.TriggerAction)Convert.ToInt32(sPares[4]),sPares.Length>=10 && !string.IsNullOrEmpty(sPares[9])?sPares[9]:null,
				Convert.ToBoolean(sPares[5]),Convert.ToBoolean(sPares[6]),
				Convert.ToBoolean(sPares[7]),(CTrigger.TriggerRegExpTypes)Convert.ToInt32(sPares[8]),sPares.Length>=11 && !string.IsNullOrEmpty(sPares[10])?sPares[10]:null);
               result.Add(trigger);
            }
         }
         rc.Close();
         return result;
      }
      /// <summary>
      /// Delegates to the collection's name indexer; null when the character or its triggers are
      /// missing.
      /// </summary>
      public static CTrigger GetTrigger(string name,string CharacterID){
         CTriggerCollection TrCol=CRegistro.GetTriggers(CharacterID);
         if(TrCol!=null)
            return TrCol[name];
         return null;
      }
      /// <summary>
      /// Keeps triggers whose happen text equals the argument: exactly when the trigger is case
      /// sensitive, after lowercasing both otherwise. Returns null instead of an empty collection
      /// when nothing matches.
      /// </summary>
      public static CTriggerCollection GetTriggersByHappen(string happen,string CharacterID){
         CTriggerCollection alltriggers=CRegistro.GetTriggers(CharacterID);
         CTriggerCollection result=new CTriggerCollection();
         if(alltriggers==null)
            return null;
         
         foreach(CTrigger t in alltriggers){
            if((t.CaseSensitive && t.Happen==happen) || (!t.CaseSensitive && t.Happen.ToLower ( )==happen.ToLower ( ))){//Si el trigger y happen son iguales
               result.Add(t);
            }
         }
         if(result.Count==0)
            return null;
         return result;
      }
      /// <summary>
      /// Returns the first trigger whose guid matches exactly, or null.
      /// </summary>
      public static CTrigger GetTriggerByGuid(string guid,string CharacterID){
         CTriggerCollection alltriggers=CRegistro.GetTriggers(CharacterID);
         CTrigger result=null;
         if(alltriggers==null)
            return null;         
         foreach(CTrigger t in alltriggers){
            if(t.Guid==guid){//Si el guid del trigger coincide
               result=t;
               break;
            }
         }
         return result;      
      }
      /// <summary>
      /// Rewrites the triggers value with one 11-field entry per trigger, in index order. Enum
      /// fields are stored as integers and booleans as their ToString text, which GetTriggers
      /// parses back with Convert.
      /// </summary>
      public static bool SetTriggers(CTriggerCollection TrCol,string CharacterID){//Este método se encarga de guardar los triggers en el registro
         //Comprueba si existe el personaje
         int k;//Guardamos en un array de string cada elemento de la colección con el formato: 
         string[] auxCadena=new string[TrCol.Count];
         if(CRegistro.GetCharacter(CharacterID)==null){//Si no existe el personaje devolvemos false
            return false;
         }         
         // Opened writable before the loop; the character check above ensures the key exists.
         RegistryKey k2=Registry.CurrentUser.OpenSubKey ("Software\\PriverexSoftware\\omnimud\\characters\\"+CharacterID, true);
         //auxCadena[k]=nombre ´æ ´ lo que dispara ´æ´ accion ´æ´ sonido ´æ´ tipo de disparador ´ æ ´ activado ´æ ´estado sensitivo ´æ ´usar re ´æ ´tipo de re ´æ
         //´guid´æ´firma´ 
         for(k=0;k<TrCol.Count;k++){//Colocamos la colección en el array auxiliar
            CTrigger t=TrCol[k];
            // E.g. an enabled, case-insensitive trigger with no sound, regex or guid yields name,
            // happen, action, an empty sound field, the action type number, True, False, False,
            // the regex type number and two empty fields.
            auxCadena[k]=t.Name+CRegistro.REG_SEPARATOR+t.Happen+CRegistro.REG_SEPARATOR+(t.Action==null?string.Empty:t.Action)+
				CRegistro.REG_SEPARATOR+(t.Sound==null?string.Empty:t.Sound)+
               CRegistro.REG_SEPARATOR+((int)t.What)+CRegistro.REG_SEPARATOR+ (t.Enabled.ToString()) +CRegistro.REG_SEPARATOR+(t.CaseSensitive.ToString())+
               CRegistro.REG_SEPARATOR+(t.UseRegExp.ToString())+CRegistro.REG_SEPARATOR+((int)t.TriggerRegExpType).ToString()
               +CRegistro.REG_SEPARATOR+(!string.IsNullOrEmpty(t.Guid)?t.Guid:"")
               +CRegistro.REG_SEPARATOR+(!string.IsNullOrEmpty(t.Signature)?t.Signature:"");
         }   
         try{
            k2.SetValue("triggers",auxCadena,RegistryValueKind.MultiString);//Guardamos la variable triggers en el registro con todos los triggers en el formato
            return true;
         }catch(Exception){
            return false;
         }finally{
            k2.Close();//Cerramos la clave con la que modificabamos el registro
         }   
      }
      /// <summary>
      /// Requires an existing character and a name not already present; appends and rewrites the
      /// whole list.
      /// </summary>
      public static bool AddTrigger(CTrigger tr,string CharacterID){
            if(CRegistro.GetCharacter(CharacterID)==null)
               return false;
            CTriggerCollection TrCol=CRegistro.GetTriggers(CharacterID);
            if(TrCol==null)//Si es null no hay triggers y creamos la colección
               TrCol=new CTriggerCollection();
            else if(TrCol[tr.Name]!=null)//El trigger ya existe y devolvemos false
               return false;
            TrCol.Add(tr);
            return CRegistro.SetTriggers(TrCol,CharacterID); //Drv el resultado          
         }
      /// <summary>
      /// Removes by name after confirming it exists; false for a missing character, list or
      /// trigger.
      /// </summary>
      public static bool RemoveTrigger(string name,string CharacterID){//Elimina del registro el trigger con nombre name del personaje
            CTriggerCollection TrCol=CRegistro.GetTriggers(CharacterID);//Obtenemos todos los triggers
            if(TrCol==null || TrCol[name]==null)//Si no existe el personaje o bien el trigger name devolvemos false
               return false;
            TrCol.Remove(name);//Si existe eliminamos el trigger de la colección
            return CRegistro.SetTriggers(TrCol,CharacterID); //Drv el resultado
         }
      /// <summary>
      /// Replaces the trigger at the index of name with NewTrigger, which may carry a different
      /// name, then rewrites the list; a GetIndex result of -1 means not found.
      /// </summary>
      public static bool ModifyTrigger(string name,string CharacterID,CTrigger NewTrigger){//Modifica un trigger      
            CTriggerCollection TrCol=CRegistro.GetTriggers(CharacterID);//Miramos si existe el personaje y el trigger en cuestión, si no devolvemos false
            int index=TrCol.GetIndex(name);
            if(index==-1)
               return false;
            TrCol[index]=NewTrigger;
            return CRegistro.SetTriggers(TrCol,CharacterID);//Drv el resultado 
         }
      //***********************************************PATHS*      
      public static CPathCollection GetPaths(string CharacterID){
         string[]auxPaths,sPares;
         CPath pt;
         CPathCollection result;
         RegistryKey rc;
         if(string.IsNullOrEmpty(CharacterID) || GetCharacter(CharacterID)==null)
            return null;
         rc=Registry.CurrentUser.OpenSubKey("Software\\PriverexSoftware\\omnimud\\characters\\"+CharacterID);
         auxPaths=(string[])rc.GetValue("paths",null);
         if(auxPaths==null){//Si no hay ninguna ruta también devolvemos null
            rc.Close();
            return null;
         }
         result=new CPathCollection();
         foreach(string cad in auxPaths){//De lo contrario recorremos todas las rutas guardadas
            sPares=cad.Split(CRegistro.REG_SEPARATOR);
            pt=new CPath(sPares[0],sPares[1]);
            result.Add(pt);
         }
         rc.Close();
         return result;
      }
      /// <summary>
      /// Returns the path stored under name through the collection's indexer; null for a missing
      /// character, an empty name or no stored paths.
      /// </summary>
      public static CPath GetPath(string CharacterID,string name){
         CPathCollection Paths=CRegistro.GetPaths(CharacterID);
         if(string.IsNullOrEmpty(CharacterID) || GetCharacter(CharacterID)==null || string.IsNullOrEmpty(name))
            return null;         
         if(Paths==null)
            return null;
         return Paths[name];  
      }
      /// <summary>
      /// Rewrites the paths value as name, separator and path for each entry, in index order; false
      /// for a missing character or a failed write.
      /// </summary>
      public static bool SetPaths(CPathCollection paths,string CharacterID){
         if(string.IsNullOrEmpty(CharacterID) || GetCharacter(CharacterID)==null)
            return false;
         string[] auxiliar=new string[paths.Count];
         RegistryKey rc=Registry.CurrentUser.OpenSubKey ("Software\\PriverexSoftware\\omnimud\\characters\\"+CharacterID, true);         
         for(int k=0;k<paths.Count;k++){
            auxiliar[k]=paths[k].Name+CRegistro.REG_SEPARATOR+paths[k].Path;
         }
         try{
            rc.SetValue("paths",auxiliar,RegistryValueKind.MultiString);
            return true;
         }catch(Exception){
            return false;
         }finally{
            rc.Close();
         }
      }           
      /// <summary>
      /// Appends and rewrites the whole list; a character with no paths value starts from an empty
      /// collection.
      /// </summary>
      public static bool AddPath(CPath path,string CharacterID){
         CPathCollection paths;
         if(string.IsNullOrEmpty(CharacterID) || GetCharacter(CharacterID)==null)
            return false;
         paths=CRegistro.GetPaths(CharacterID);
         if(paths==null)
            paths=new CPathCollection();
         paths.Add(path);
         return CRegistro.SetPaths(paths,CharacterID);//Drv el resultado          
      }
      /// <summary>
      /// Finds the entry by OldName and edits its name and path in place; the collection holds that
      /// same object, so rewriting the collection persists the change.
      /// </summary>
      public static bool ModifyPath(string CharacterID, string OldName, string NewName, string NewPath) {
         CPathCollection Paths;
         CPath mp;
         if(string.IsNullOrEmpty(CharacterID) || GetCharacter(CharacterID)==null)
            return false;
         Paths=CRegistro.GetPaths(CharacterID);
         if(Paths==null)
            return false;
         mp=Paths[OldName];
         if(mp==null)
            return false;
         mp.Name=NewName;
         mp.Path=NewPath;
         return CRegistro.SetPaths(Paths,CharacterID);//Drv el resultado
      }
      /// <summary>
      /// Looks the entry up by name and removes that object, then rewrites; false when the
      /// character, its paths or the name is missing.
      /// </summary>
      public static bool RemovePath(string CharacterID,string name){
         CPathCollection Paths;
         CPath p;
         if(string.IsNullOrEmpty(CharacterID) || GetCharacter(CharacterID)==null)
            return false;
         Paths=CRegistro.GetPaths(CharacterID);
         if(Paths==null)
            return false;
         if((p=Paths[name])==null)
            return false;
         Paths.Remove(p);
         return CRegistro.SetPaths(Paths,CharacterID);//Drv el resultado
      }
      //*************************************************OPCIONES*
      private static COptions _get_option_object(string valores){
         string[] sPares=valores.Split(CRegistro.REG_SEPARATOR);
         return new COptions(Convert.ToBoolean(sPares[0]),Convert.ToBoolean(sPares[1]),(COptions.ScreenReaders)Convert.ToInt32(sPares[2]),
            Convert.ToBoolean(sPares[3]),Convert.ToBoolean(sPares[4]),Convert.ToBoolean(sPares[5]),
            Convert.ToBoolean(sPares[6]),(OmnimudCommonRules.COptions.LogTypeEnum)Convert.ToInt32(sPares[7]),sPares[8],
            (OmnimudCommonRules.COptions.CursorPosition)Convert.ToInt32(sPares[9]),(OmnimudCommonRules.COptions.CursorPosition)Convert.ToInt32(sPares[10]),
            Convert.ToInt32(sPares[11]),Convert.ToBoolean(sPares[12]),
            (omnimud.COptions.OptionsLevels)Convert.ToInt32(sPares[13]),(omnimud.COptions.ProxyConfigType)(sPares.Length>=15?Convert.ToInt32(sPares[14]):0),
            sPares.Length>=16?sPares[15]:null,sPares.Length>=17?Convert.ToInt32(sPares[16]):0,(sPares.Length>=18?Convert.ToBoolean(sPares[17]):true),
            (sPares.Length>=19?CFonts.ConvertFromString(sPares[18]):Control.DefaultFont),(sPares.Length>=20?Convert.ToBoolean(sPares[19]):false),
            (sPares.Length>=21?Convert.ToChar(Convert.ToInt32(sPares[20])):';'),(sPares.Length>=22?Convert.ToBoolean(sPares[21]):false),
            (sPares.Length>=23?Convert.ToChar(Convert.ToInt32(sPares[22])):'#'));
      }
      /// <summary>
      /// Produces the 23-field form that _get_option_object reads, in the same order, with enums
      /// and characters written as integers and booleans as True or False; e.g. ';' is written as
      /// 59.
      /// </summary>
      private static string _get_options_string(COptions misopciones){
         return string.Join(CRegistro.REG_SEPARATOR.ToString(),
            misopciones.ConfirmBeforeExiting.ToString(),misopciones.TrySaveBeforeExiting.ToString(),Convert.ToInt32(misopciones.ScreenReader).ToString(),
            misopciones.EnableSounds.ToString(),misopciones.EnableMusic.ToString(),misopciones.PlaySoundsOutOfWindow.ToString(),
            misopciones.PlayMusicOutOfWindow.ToString(),Convert.ToInt32(misopciones.LogType).ToString(),
            misopciones.LogDirectory,Convert.ToInt32(misopciones.CursorPositionOnReceived).ToString(),Convert.ToInt32(misopciones.CursorPositionOnMessages).ToString(),
            misopciones.NumberOfLastCommands.ToString(),misopciones.EnableTelnetNegotiation.ToString(),Convert.ToInt32(misopciones.OptionLevel).ToString(),
            Convert.ToInt32(misopciones.ProxyType).ToString(),misopciones.ProxyHost,misopciones.ProxyPort.ToString(),
            misopciones.DownloadSoundsFromWeb.ToString(),CFonts.ConvertToString(misopciones.TextFont),Convert.ToString(misopciones.UseCharacterConcat),
            Convert.ToInt32(misopciones.CharacterConcat).ToString(),
            Convert.ToString(misopciones.UseCharacterRepeat),Convert.ToInt32(misopciones.CharacterRepeat).ToString());
      }
      /// <summary>
      /// With nothing stored, the defaults log to a logs folder under the startup path.
      /// </summary>
      public static COptions GetGlobalOptions(){//Métodos útiles para el manejo de opciones
         // Global options live in the Options value of the root key itself, reached with an empty
         // section.
         string result=CRegistro.GetSetting("","Options");         
         if(string.IsNullOrEmpty(result))
            return new COptions(){OptionLevel=COptions.OptionsLevels.Global,LogDirectory=Application.StartupPath+"\\logs"};//Opciones porque no existen opciones globales      
         return _get_option_object(result);
      }
      /// <summary>
      /// Forces the Global level on the caller's object before serializing, then stores the string
      /// in the root key.
      /// </summary>
      public static bool SetGlobalOptions(COptions misopciones){//Actualizar opciones globales      
         if(misopciones==null)
            return false;
         misopciones.OptionLevel=COptions.OptionsLevels.Global;
         string sOpciones=_get_options_string(misopciones);
         return CRegistro.SaveSetting("","Options",sOpciones);
      }
      /// <summary>
      /// Null for an unknown mud. Without stored mud options it starts from the global ones,
      /// relabels them as Mud level and points LogDirectory at a subfolder named after the mud;
      /// stored options are parsed and relabelled as Mud level.
      /// </summary>
      public static COptions GetMudOption(string MudID){//Opciones de  mud
         string result;
         CMud mientry;
         result=CRegistro.GetSetting("muds\\"+MudID,"Options");
         if((mientry=GetMud(MudID))==null)
            return null;
         if(string.IsNullOrEmpty(result)){//No existen opciones para el mud, devolemos las globales                  
            COptions misopciones=CRegistro.GetGlobalOptions();//Ya que no tiene el mud opciones asociadas, le asignamos las globales
            misopciones.OptionLevel=COptions.OptionsLevels.Mud;
            string path;
            // A backslash is added only when missing: for a mud named Z, both "x\logs" and
            // "x\logs\" become "x\logs\Z", and an empty directory falls back to the startup
            // folder.
            if(string.IsNullOrEmpty(path=misopciones.LogDirectory))
               path=Application.StartupPath+"\\";
            else
               path+=path[path.Length-1]!='\\'?"\\":"";
            misopciones.LogDirectory=path+mientry.Name;
            return misopciones;
         }
         COptions misopc=_get_option_object(result);
         misopc.OptionLevel=COptions.OptionsLevels.Mud;
         return misopc;
      }
      /// <summary>
      /// Requires an existing mud and non-null options; sets the Mud level on the passed object
      /// before storing it in the mud key.
      /// </summary>
      public static bool SetMudOptions(COptions misopciones,string MudID){
         CMud mientry;
         if((mientry=CRegistro.GetMud(MudID))==null)
            return false;
         if(misopciones==null)
            return false;
         misopciones.OptionLevel=COptions.OptionsLevels.Mud;
         string sOpciones=_get_options_string(misopciones);
         return CRegistro.SaveSetting("muds\\"+MudID,"Options",sOpciones);         
      }

      /// <summary>
      /// Falls back to the mud's options when the character has none stored and appends the
      /// character name, so with nothing stored at either level the log directory becomes, e.g.,
      /// "x\logs\Z\Hero" for character Hero in mud Z.
      /// </summary>
      public static COptions GetCharacterOptions(string CharacterID){
         string result;
         CCharacter mipersonaje=CRegistro.GetCharacter(CharacterID);
         if(mipersonaje==null)
            return null;
         result=CRegistro.GetSetting("characters\\"+CharacterID,"options");         
         if(string.IsNullOrEmpty(result)){//No existen opciones para el personaje, devolemos las del mud                  
            COptions misopciones=CRegistro.GetMudOption(mipersonaje.Mud);//Ya que no tiene el personaje opciones asociadas, le asignamos las del mud
            misopciones.OptionLevel=COptions.OptionsLevels.Character;
            string path=misopciones.LogDirectory;
            if(string.IsNullOrEmpty(path))
               path=Application.StartupPath+"\\";
            else
               path+=path[path.Length-1]!='\\'?"\\":"";
            misopciones.LogDirectory=path+mipersonaje.Name;
            return misopciones;
         }
         COptions misopc=_get_option_object(result);
         misopc.OptionLevel=COptions.OptionsLevels.Character;
         return misopc;
      }
      /// <summary>
      /// Requires an existing character and non-null options; stored under the lowercase options
      /// value that GetCharacterOptions reads.
      /// </summary>
      public static bool SetCharacterOptions(COptions misopciones,string CharacterID){       
         if(CRegistro.GetCharacter(CharacterID)==null)
            return false;
         if(misopciones==null)//Si es null no hay opciones que guardar y devolvemos false
            return false;
         misopciones.OptionLevel=COptions.OptionsLevels.Character;         
         string sOpciones=_get_options_string(misopciones);
         return CRegistro.SaveSetting("characters\\"+CharacterID,"options",sOpciones);
      }
      //***************************************MOVIMIENTOS*
      public enum MovementDeepLevel {Mud,Character};
      //******************************USADOS_COMO_MUD*
      public static CMovementCollection GetMovements(string ID,MovementDeepLevel level){
         CMovementCollection Mvts;
         CMovement m;
         string[]valores,auxiliar;
         RegistryKey rc;         
         if(string.IsNullOrEmpty(ID) || (level==MovementDeepLevel.Character && CRegistro.GetCharacter(ID) == null) || (level==MovementDeepLevel.Mud && CRegistro.GetMud(ID) == null)){
            return null;
         }
         rc=Registry.CurrentUser.OpenSubKey(CRegistro.REGPATH+(level==MovementDeepLevel.Character?"characters":"muds")+"\\"+ID);
         valores=(string[])rc.GetValue("movements",null);
         if(valores==null){//No existen valores
            rc.Close();
            return null;
         }
         Mvts=new CMovementCollection();
         foreach(string val in valores){//Creamos la collección
            auxiliar=val.Split(CRegistro.REG_SEPARATOR);
            // E.g. an entry "104", separator, "north" maps Keys code 104 to the direction north.
            m=new CMovement((Keys)Convert.ToInt32(auxiliar[0]),auxiliar[1]);
            Mvts.Add(m);
         }
         rc.Close();
         return Mvts;         
      }
      /// <summary>
      /// Checks the target and rejects Keys.None before fetching the whole collection and indexing
      /// it by key.
      /// </summary>
      public static CMovement GetMovement(string ID,MovementDeepLevel level,Keys k) {      
         if(string.IsNullOrEmpty(ID) || (level==MovementDeepLevel.Character && CRegistro.GetCharacter(ID) == null) || (level==MovementDeepLevel.Mud && CRegistro.GetMud(ID) == null) || k==Keys.None){
            return null;
         }      
         CMovementCollection Mvts=CRegistro.GetMovements(ID,level);
         if(Mvts==null){//No existen valores
            return null;
         }
         return Mvts[k];
      }
      /// <summary>
      /// Rewrites the movements value for the chosen level with one key-code and direction entry
      /// per movement, in index order; false when the target is missing or the write fails.
      /// </summary>
      public static bool SetMovements(CMovementCollection mv,string ID,MovementDeepLevel level){
         string[]valueContent;
         RegistryKey rc;
         if(string.IsNullOrEmpty(ID) || (level==MovementDeepLevel.Character && CRegistro.GetCharacter(ID) == null) || (level==MovementDeepLevel.Mud && CRegistro.GetMud(ID) == null)){
            return false;
         }
         valueContent=new string[mv.Count];
         rc=Registry.CurrentUser.OpenSubKey(CRegistro.REGPATH+(level==MovementDeepLevel.Character?"characters":"muds")+"\\"+ID,true);
         for(int k=0;k<mv.Count;k++){//Colocamos la ruta
            valueContent[k]=((int)mv[k].NumberKey).ToString()+CRegistro.REG_SEPARATOR+mv[k].Direction;
         }
         try{
            rc.SetValue("movements",valueContent,RegistryValueKind.MultiString);
            return true;
         }catch(Exception){
            return false;
         }finally{
            rc.Close();
         }
      }
      /// <summary>
      /// Appends and rewrites the list; a target with no movements value starts from an empty
      /// collection.
      /// </summary>
      public static bool AddMovement(CMovement m,string ID,MovementDeepLevel level){
         CMovementCollection Mvts;
         if(string.IsNullOrEmpty(ID) || (level==MovementDeepLevel.Character && CRegistro.GetCharacter(ID) == null) || (level==MovementDeepLevel.Mud && CRegistro.GetMud(ID) == null))
            return false;

         Mvts=CRegistro.GetMovements(ID,level);
         if(Mvts==null)
            Mvts=new CMovementCollection();
         Mvts.Add(m);
         return CRegistro.SetMovements(Mvts,ID,level);          
      }
      /// <summary>
      /// Changes the direction of the entry for key k in place and rewrites the collection that
      /// holds it.
      /// </summary>
      public static bool ModifyMovement(string ID,MovementDeepLevel level,Keys k,string Newdir){         
         CMovementCollection Mvts;
         CMovement m;
         if(string.IsNullOrEmpty(ID) || (level==MovementDeepLevel.Character && CRegistro.GetCharacter(ID) == null) || (level==MovementDeepLevel.Mud && CRegistro.GetMud(ID) == null)){
            return false;
         }
         Mvts=CRegistro.GetMovements(ID,level);
         if((m=Mvts[k])==null){//No existen valores
            return false;
         }
         m.Direction=Newdir;
         return CRegistro.SetMovements(Mvts,ID,level);//Drv el resultado         
      }
      /// <summary>
      /// False for a missing target, no stored movements or no entry for k; otherwise removes that
      /// entry and rewrites.
      /// </summary>
      public static bool RemoveMovement(string ID,MovementDeepLevel level,Keys k){
         CMovementCollection Mvts;
         CMovement m;
         if(string.IsNullOrEmpty(ID) || (level==MovementDeepLevel.Character && CRegistro.GetCharacter(ID) == null) || (level==MovementDeepLevel.Mud && CRegistro.GetMud(ID) == null))
            return false;
         Mvts=CRegistro.GetMovements(ID,level);
         if(Mvts==null)
            return false;
         if((m=Mvts[k])==null)
            return false;         
         Mvts.Remove(m);//Se elimina el movimiento
         return CRegistro.SetMovements(Mvts,ID,level);//Drv el resultado
      }
      /// <summary>
      /// Reads MovEnabled, which SetMovementsEnabled stores as a DWORD 0 or 1, and converts it with
      /// Convert.ToBoolean, so any nonzero value counts as enabled; an absent value gives false,
      /// and so does any exception.
      /// </summary>
      public static bool GetMovementsEnabled(string ID,MovementDeepLevel level){//Obtiene el estado del mapeado de teclado
         RegistryKey rc=null;
         if(string.IsNullOrEmpty(ID) || (level==MovementDeepLevel.Mud  && CRegistro.GetMud(ID)==null) || (level==MovementDeepLevel.Character && CRegistro.GetCharacter(ID)==null)){//Devolvemos false, introducidos datos incorrectos
            return false;
         }
         try{
            rc=Registry.CurrentUser.OpenSubKey(CRegistro.REGPATH+(level==MovementDeepLevel.Mud?"muds":"characters")+"\\"+ID);
            return Convert.ToBoolean(rc.GetValue("MovEnabled",false));
         }catch(Exception){
            return false;
         }finally{
            rc.Close();
         }
      }
      /// <summary>
      /// Stores the flag as DWORD 1 or 0 through the integer SaveSetting overload.
      /// </summary>
      public static bool SetMovementsEnabled(string ID,MovementDeepLevel level,bool state){//Cambia el estado del mapeado de teclado
         if(string.IsNullOrEmpty(ID) || (level==MovementDeepLevel.Mud  && CRegistro.GetMud(ID)==null) || (level==MovementDeepLevel.Character && CRegistro.GetCharacter(ID)==null)){
            return false;//Devolvemos false, introducidos datos incorrectos
         }
         return CRegistro.SaveSetting((level==MovementDeepLevel.Mud?"muds":"characters")+"\\"+ID,"MovEnabled",Convert.ToInt32(state));
      }
      //*************************PATHSDICTIONARY*
      public static CPathDictionaryCollection GetPathsDictionary(string MudID){         
         string[]auxPathsDictionary,sPares;
         CPathDictionary ptd;
         CPathDictionaryCollection result=new CPathDictionaryCollection();;
         if(CRegistro.GetMud(MudID)==null)//Si no existe el mud devolvemos null
            return null;
         RegistryKey rc=Registry.CurrentUser.OpenSubKey("Software\\PriverexSoftware\\omnimud\\muds\\"+MudID);
         auxPathsDictionary=(string[])rc.GetValue("PathsDictionary",null);
         if(auxPathsDictionary==null){//Si no hay ninguna entrada también devolvemos null
            rc.Close();
            return null;
         }
         foreach(string cad in auxPathsDictionary){//De lo contrario recorremos todas las entradas guardadas
            sPares=cad.Split(CRegistro.REG_SEPARATOR);
            ptd=new CPathDictionary(sPares[0],Convert.ToChar(sPares[1]),sPares[2]);
            result.Add(ptd);
         }
         rc.Close();
         return result;
      }
      /// <summary>
      /// Looks up by abbreviation character; null for an empty id, an unknown mud or no stored
      /// entries.
      /// </summary>
      public static CPathDictionary GetPathDictionary(string MudID,char abbr){
         if(string.IsNullOrEmpty(MudID))
            return null;
         CPathDictionaryCollection PtdCol=CRegistro.GetPathsDictionary(MudID);
         return PtdCol==null?null:PtdCol[abbr];
      }
      /// <summary>
      /// Rewrites the mud's PathsDictionary value with one entry per item, in index order; false
      /// for an unknown mud or a failed write.
      /// </summary>
      public static bool SetPathsDictionary(CPathDictionaryCollection PtdCol,string MudID){
         int k;//Guardamos en un array de string cada elemento de la colección con el formato: 
         string[] auxCadena=new string[PtdCol.Count];
         if(CRegistro.GetMud(MudID)==null){//Si no existe el mud devolvemos false
            return false;
         }         
         for(k=0;k<PtdCol.Count;k++){//Colocamos la colección en el array auxiliar
            CPathDictionary ptd=PtdCol[k];
            auxCadena[k]=ptd.RealDir+CRegistro.REG_SEPARATOR+ptd.AbbrDir+CRegistro.REG_SEPARATOR+ptd.OtherRealDir;
         }   
         RegistryKey k2=Registry.CurrentUser.OpenSubKey ("Software\\PriverexSoftware\\omnimud\\muds\\"+MudID, true);
         try{
            k2.SetValue("PathsDictionary",auxCadena,RegistryValueKind.MultiString);
            return true;
         }catch(Exception){
            return false;
         }finally{
            k2.Close();//Cerramos la clave con la que modificabamos el registro
         }
      }
      /// <summary>
      /// Refuses an abbreviation already present. An unknown mud also gives a null collection here,
      /// and SetPathsDictionary then returns false.
      /// </summary>
      public static bool AddPathDictionary(CPathDictionary ptd,string MudID){
         CPathDictionaryCollection ptdCol=CRegistro.GetPathsDictionary(MudID);
         if(ptdCol==null)
            ptdCol=new CPathDictionaryCollection();
         else if(ptdCol[ptd.AbbrDir]!=null)//El tipo de ruta ya existe
            return false;
         ptdCol.Add(ptd);//Insertamos el path
         return CRegistro.SetPathsDictionary(ptdCol,MudID);//Drv el resultado
                 
      }
      /// <summary>
      /// Removes the entry for abbreviation abr and rewrites; false when the mud, its dictionary or
      /// that abbreviation is missing.
      /// </summary>
      public static bool RemovePathDictionary(char abr,string MudID){
         CPathDictionaryCollection ptdCol=CRegistro.GetPathsDictionary(MudID);
         CPathDictionary ptd;
         if(ptdCol==null || (ptd=ptdCol[abr])==null)
            return false;
         ptdCol.Remove(ptd);
         return CRegistro.SetPathsDictionary(ptdCol,MudID);
      }
      /// <summary>
      /// Removes by abbreviation only; the other fields of ptd are not compared.
      /// </summary>
      public static bool RemovePathDictionary(CPathDictionary ptd,string MudID){         
         return CRegistro.RemovePathDictionary(ptd.AbbrDir,MudID);
      }
      //***************************INFORMACIÓN PERSONAL**
      public static CPersonalInfo GetPersonalInfo(){
         string name=CRegistro.GetSetting("PersonalInfo","name");
         string email=CRegistro.GetSetting("PersonalInfo","email");
         string guid=CRegistro.GetSetting("PersonalInfo","guid");
         if(string.IsNullOrEmpty(name) || string.IsNullOrEmpty(email) || string.IsNullOrEmpty(guid))
            return null;
         return new CPersonalInfo(name,email,guid);
      }
      /// <summary>
      /// Writes name, email and guid in that order and stops at the first failed write, leaving any
      /// earlier values already saved.
      /// </summary>
      public static bool SetPersonalInfo(CPersonalInfo p){         
         bool rc=true;
         rc=CRegistro.SaveSetting("PersonalInfo","name",p.Name);
         if(!rc)
            return rc;
         rc=CRegistro.SaveSetting("PersonalInfo","email",p.Email);
         if(!rc)
            return rc;
         rc=CRegistro.SaveSetting("PersonalInfo","guid",p.Guid);
         return rc;
      }
      //******************************OTROS*
      public static bool CountainRegSeparator(string str){//Comprueba si contiene un separador
         return str.IndexOf(CRegistro.REG_SEPARATOR)>=0;
      }
      /// <summary>
      /// Builds longitud characters from Random.Next(97,122), whose upper bound is exclusive, so
      /// each is a lowercase letter from 'a' to 'y'. The generator is seeded with the current
      /// millisecond value, so equal seeds give equal ids; the retry loops in AddMud and
      /// AddCharacter draw again until the id is unused.
      /// </summary>
      public static string GenerateId(int longitud){
         Random r=new Random(System.DateTime.Now.Millisecond);
         int k;
         System.Text.StringBuilder sb=new System.Text.StringBuilder ( );
         for (k=0;k<longitud;k++){
            sb.Append((char)r.Next(97,122));
         }
         return sb.ToString();
      }
   }
   
}
