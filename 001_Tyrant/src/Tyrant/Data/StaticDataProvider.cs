/*
 * Serves a list of models built from an XML string. The constructor stores the XML and calls
 * Refresh, which parses it, maps it with a new TMapper and casts each result to TModel. SelectAll
 * returns the list itself, not a copy. Refresh replaces that list, so a list taken earlier keeps
 * the old data. FindByID gives default when no ID matches.
 */
using System.Collections.Generic;
using System.Linq;

using Tyrant.Utils;

namespace Tyrant.Data
{
    public class StaticDataProvider<TModel, TMapper> : IDataProvider<TModel>
        where TModel : GameModel
        where TMapper : IDataMapper, new()
    {
        private List<TModel> _dataSource;
        private readonly string _xmlData;

        public StaticDataProvider(string xmlData)
        {
            _xmlData = xmlData;
            Refresh();
        }

        public List<TModel> SelectAll()
        {
            return _dataSource;
        }

        public TModel FindByID(int id)
        {
            return _dataSource.Find(o => o.ID == id);
        }

        public void Refresh()
        {
            var mapper = new TMapper();
            var xmlDoc = XMLParser.ToXmlDoc(_xmlData);
            _dataSource = mapper.Map(xmlDoc).Cast<TModel>().ToList();
        }
    }
}
