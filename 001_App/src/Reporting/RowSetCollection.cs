using System.Collections.Generic;
using System.Data;
using App.Import;
using Sql;

namespace Reporting
{
    /// <summary>
    /// Classe encapsulant tous les objets métiers en cours d'utilisation.
    /// </summary>
    public class RowSetCollection : Dictionary<NodeKey, IndexedCollection>
    {
        public RowSetCollection()
        {
        }

        /// <summary>
        /// Retourne la valeur d'une propriété d'un objet métier en cours d'utilisation.
        /// </summary>
        /// <param name="rowSetName">Nom du fichier XML décrivant le type d'objet métier (sans extension .XML).</param>
        /// <param name="propertyName">Nom de la propriété.</param>
        /// <returns>Valeur de la propriété.</returns>
        public object GetValue(string rowSetName, string propertyName)
        {
            return GetValueOrNull(rowSetName, propertyName, true);
        }

        /// <summary>
        /// Retourne la valeur d'une propriété d'un objet métier en cours d'utilisation.
        /// </summary>
        /// <param name="rowSetName">Nom du fichier XML décrivant le type d'objet métier (sans extension .XML).</param>
        /// <param name="propertyName">Nom de la propriété.</param>
        /// <param name="throwIfMissing">Indique si la recherche de la valeur lève une exception si la propriété n'est pas trouvée.</param>
        /// <returns>Valeur de la propriété.</returns>
        public object GetValueOrNull(string rowSetName, string propertyName, bool throwIfMissing)
        {
            IndexedCollection rows;

            if (!TryGetRowSet(rowSetName, out rows))
            {
                throw new FieldException(Res.InvalidPropertiesNameFM, rowSetName);
            }

            // Only the first object of the collection is read. An empty collection makes the
            // indexer throw rather than return a FieldException.
            if (!rows[0].ContainsKey(propertyName))
            {
                if (throwIfMissing)
                {
                    throw new FieldException(Res.PropertyInvalidNameOrEmpty, propertyName, rowSetName);
                }
                else
                {
                    return null;
                }
            }

            return rows[0][propertyName].GetValue().Value;
        }

        /// <summary>
        /// Positionne une valeur sur un attribut d'un objet métier en cours d'utilisation.
        /// </summary>
        /// <param name="rowSetName">Nom du fichier XML décrivant le type de l'objet métier (sans extension .XML).</param>
        /// <param name="propertyName">Nom de l'attribut.</param>
        /// <param name="value">Valeur de l'attribut.</param>
        public void SetValue(string rowSetName, string propertyName, ConstantValue value)
        {
            IndexedCollection rows;
            FieldValue field;

            if (!TryGetRowSet(rowSetName, out rows))
            {
                throw new FieldException(Res.InvalidPropertiesNameFM1, rowSetName);
            }

            if (!rows[0].ContainsKey(propertyName))
            {
                throw new FieldException(Res.InvalidPropertyNameFM1, propertyName, rowSetName);
            }

            field = rows[0][propertyName];

            // FieldValue is a struct, so a new entry is stored in place of the old one, keeping
            // its column definition.
            rows[0][propertyName] = new FieldValue(field.GetColumn(), value);
        }

        /// <summary>
        /// Indique si le dictionnaire contient des objets d'un type spécifique.
        /// </summary>
        /// <param name="rowSetName">Nom du fichier XML décrivant le type d'objet métier (sans extension .XML).</param>
        /// <returns>Vrai si les objets sont présent.</returns>
        public bool ContainsRowSet(string rowSetName)
        {
            return base.ContainsKey(new NodeKey(rowSetName));
        }

        /// <summary>
        /// Retourne une collection d'objets métier d'un type donné.
        /// </summary>
        /// <param name="rowSetName">Nom du fichier XML décrivant le type d'objet métier (sans extension .XML).</param>
        /// <param name="rows">Collection souhaitée.</param>
        /// <returns>Vrai si collection trouvée.</returns>
        public bool TryGetRowSet(string rowSetName, out IndexedCollection rows)
        {
            NodeKey key = new NodeKey(rowSetName);

            return TryGetValue(key, out rows);
        }

        /// <summary>
        /// Retire les propriétés données des objets métiers correspondant à la clé donnée.
        /// </summary>
        /// <param name="key">Clé des objets métiers concernés.</param>
        /// <param name="propertyNames">Noms des propriétés à retirer.</param>
        public void RemoveValues(NodeKey key, params string[] propertyNames)
        {
            // Unknown keys and absent properties are ignored.
            if (this.ContainsKey(key))
            {
                foreach (string propertyName in propertyNames)
                {
                    foreach (RowValues row in this[key])
                    {
                        if (row.ContainsKey(propertyName))
                        {
                            row.Remove(propertyName);
                        }
                    }
                }
            }
        }
    }
}
