using UnityEngine;
using System.Collections.Generic;

namespace GarroTix
{
	/// <summary>
	/// Estructura que almacena todos aquellos elementos propensos a repetición de nombres
	/// </summary>
	public class IDManager
	{
		private Dictionary<string, IIDObject> objects;
		
		/// <summary>
		/// Constructor
		/// </summary>
		public IDManager()
		{
			objects = new Dictionary<string, IIDObject>();
		}
		
		
		// Esta variable global almacena el código global asignado a un ID
		// Es muy importante para impedir que se asigne dos veces el mismo ID a un
		// objeto
		private static int s_IDCounter = 0;
		/// <summary>
		/// Appends postfix and recurses with the next number until the key is free. With "Unit1"
		/// and "Unit2" registered, prefix "Unit" yields "Unit3". It only reads the dictionary and
		/// never registers the result.
		/// </summary>
		private string generateUniqueName(string prefix, int postfix)
		{
			string ret = prefix + postfix;
			if (objects.ContainsKey(ret)) ret = generateUniqueName(prefix, ++postfix);
			return ret;
		}
		
		/// <summary>
		/// Método que registra un objeto en la memoria
		/// para evitar que se repitan dos nombres o IDs
		/// Este método utiliza el ID del objeto
		/// </summary>
		/// <param name="obj">Objeto a registrar</param>
		/// <returns>Falso si el ID ya estaba registrado</returns>
		public bool RegisterObject(IIDObject obj)
		{
			// A duplicate ID returns false and leaves the object already registered under that ID
			// in place.
			if (objects.ContainsKey(obj.ID))
			{
				UnityEngine.Debug.LogWarning("Trying to register an object with ID " 
					+ obj.ID + ". ID is already registered by other object.");
				Debugger.LogWarning (0, "Trying to register an object with ID " + obj.ID + " but that ID is already registered.");
				return false;
			}
			
			objects.Add(obj.ID, obj);
			
			return true;
		}
		
		/// <summary>
		/// Método que registra un objeto en la memoria
		/// para evitar que se repitan dos nombres o IDs
		/// En este caso se utiliza un ID/alias, independiente del que
		/// puedo tener el objeto en su propio código
		/// </summary>
		/// <param name="obj">Objeto a registrar</param>
		/// <param name="ID">Alias o ID que tendrá el objeto</param>
		/// <returns>Falso si el ID ya estaba registrado</returns>
		public bool RegisterObject(IIDObject obj, string ID)
		{
			// The alias is written into obj.ID only when it is free. On a clash the object keeps
			// its previous ID.
			if (!objects.ContainsKey(ID))
			{
				obj.ID = ID;
				objects.Add(ID, obj);
				UnityEngine.Debug.Log ("Registered object " + obj + " with ID " + ID);
				return true;  
			}
			UnityEngine.Debug.LogError ("Object " + obj + " with ID " + ID + " couldn't be registered. Other object already registered with that ID");
			return false;
		}
		
		/// <summary>
		/// Método que nos devuelve el objeto a partir
		/// de su ID.
		/// Si el objeto no existe devolverá null.
		/// </summary>
		/// <param name="id">ID del objeto a buscar</param>
		/// <returns>El objeto o null si no lo ha encontrado</returns>
		public IIDObject GetObject(string id)
		{
			IIDObject ret;
			if (objects.TryGetValue(id, out ret))
			{
				return ret;
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Método que genera un nombre único
		/// que no está registrado en la base de datos
		/// </summary>
		/// <param name="prefix">El prefijo del nombre</param>
		/// <returns>Un nombre único de verdad</returns>
		public string GenerateUniqueName(string prefix, bool alwaysAddNumber)
		{
			// With alwaysAddNumber the result always carries a number, so "Door" becomes "Door1"
			// even if "Door" is free. Otherwise the bare prefix is returned when free.
			if(alwaysAddNumber) {
				return generateUniqueName(prefix, 1);
			} else {
				if(objects.ContainsKey(prefix))
				{
					return generateUniqueName(prefix, 1);
				}
				return prefix;
			}
		}
		
		/// <summary>
		/// Método que genera un ID único por sesión
		/// El método concatena un contador global (este código)
		/// con un string del nombre del juego
		/// </summary>
		/// <param name="name">Prefijo a añadir delante del ID</param>
		/// <returns>El ID único</returns>
		public string GenerateUniqueID(string name)
		{
			// Registered IDs are not consulted here; uniqueness comes from the counter alone,
			// giving "Unit_0", "Unit_1" and so on.
			string newID = name + "_" + s_IDCounter++;
			return newID;
		}
		
		public bool ContainsID(string ID)
		{
			return objects.ContainsKey(ID);
		}
		
		public bool ContainsObject(IIDObject obj)
		{
			// ContainsValue scans every registered object.
			return objects.ContainsValue(obj);
		}
		
		public bool UnregisterObject(IIDObject obj)
		{
			// Removal goes by the object's current ID, so whatever is registered under that key is
			// removed.
			if (!objects.ContainsKey(obj.ID))
			{
				Debug.LogWarning("Trying to unregister an object with an ID that does not exists. ID = " + obj.ID);
				return false;
			}
			
			objects.Remove(obj.ID);
			return true;
		}
	}
}
