/*
 * Provides a data source control with a single view named DefaultView, which is created lazily
 * with this control and the request Context. The control holds the select settings: connection
 * string, command text and type, a data-source name, a filter, a client-cursor flag and ASP.NET
 * select parameters. Changing the connection string, command text or data-source name raises
 * DataSourceChanged so bound controls rebind. CreateBPMDBParameters evaluates the ASP.NET
 * parameters into BPMDBParameter objects, and BPMSelectCommandType maps the command type onto
 * BPMCommandType. At design time the control uses BPMDataSourceDesigner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.Design ;
using System.Web.UI.Design.WebControls;
using System.Web.UI.WebControls;

using BPM;
using BPM.Client;
using BPM.Client.Data.Common;
using System.Web.Configuration;

namespace BPM.WebControls
{
    [ToolboxData("<{0}:BPMDataSource runat=server></{0}:BPMDataSource>")]
    [Designer(typeof(BPMDataSourceDesigner))]
    public class BPMDataSource : DataSourceControl
    {
        /// <summary>
        /// GetViewNames hands out this shared array. Its single name must match the one GetView
        /// passes to the view it builds.
        /// </summary>
        protected static readonly string[] _views = new string[] { "DefaultView" };
        /// <summary>
        /// Default connection string. The getter turns a null field into an empty string.
        /// </summary>
        private string _connectionString = "Server=(local);uid=sa;Password=";
        /// <summary>
        /// Cached per control instance, so every GetView call returns the same view object.
        /// </summary>
        private BPMDataSourceView _view;
        private BPMDataSourceCommandType _selectCommandType;
        private string _selectCommand;
        private string _filter;        
        private ParameterCollection _selectParameters;
        private bool _clientCursor;
        private string _bpmDataSourceName;

        protected override ICollection GetViewNames()
        {
            return _views;
        }
        /// <summary>
        /// The requested viewName is not checked, so any name, including null, yields the one
        /// cached view.
        /// </summary>
        protected override DataSourceView GetView(string viewName)
        {
            if (_view == null)
            {
                _view = new BPMDataSourceView(this, "DefaultView", Context);
            }
            return _view;
        }

        public virtual string ConnectionString
        {
            get
            {
                if (_connectionString != null)
                {
                    return _connectionString;
                }
                return string.Empty;
            }
            set
            {
                // Compares through the getter, so null and empty count as equal. Setting "" while
                // the field is null neither assigns nor raises the event.
                if (ConnectionString != value)
                {
                    _connectionString = value;
                    RaiseDataSourceChangedEvent(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Unlike SelectCommand, this setter raises no DataSourceChanged, and the same holds for
        /// ClientCursor and Filter.
        /// </summary>
        public BPMDataSourceCommandType SelectCommandType
        {
            get
            {
                return _selectCommandType;
            }
            set
            {
                _selectCommandType = value;
            }
        }
        public string SelectCommand
        {
            get
            {
                if (_selectCommand == null)
                {
                    return string.Empty;
                }
                return _selectCommand;
            }
            set
            {
                if (SelectCommand != value)
                {
                    _selectCommand = value;
                    RaiseDataSourceChangedEvent(EventArgs.Empty);
                }
            }
        }
        public string BPMDataSourceName
        {
            get
            {
                return _bpmDataSourceName;
            }
            set
            {
                // This getter returns null as it is, so null and empty differ here, and switching
                // between them raises the event.
                if (BPMDataSourceName != value)
                {
                    _bpmDataSourceName = value;
                    RaiseDataSourceChangedEvent(EventArgs.Empty);
                }
            }
        }
        public bool ClientCursor
        {
            get
            {
                return _clientCursor;
            }
            set
            {
                _clientCursor = value;
            }
        }
        [MergableProperty(false)]
        [Editor(typeof(ParameterCollectionEditor), typeof(UITypeEditor))]
        public ParameterCollection SelectParameters
        {
            get
            {
                // Created on first read, so callers always get a non-null collection they can add
                // to.
                if (_selectParameters == null)
                {
                    _selectParameters = new ParameterCollection();
                }
                return _selectParameters;
            }
        }
        public string Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                _filter = value;
            }
        }
        internal BPMDBParameterCollection CreateBPMDBParameters(ParameterCollection parameters)
        {
            BPMDBParameterCollection collection = new BPMDBParameterCollection();
            // GetValues evaluates every parameter against the current Context and this control and
            // returns the values in collection order, so index i pairs Name and Type with
            // values[i]. An empty collection gives an empty result.
            IOrderedDictionary values = parameters.GetValues(Context, this);
            for (int i = 0; i < parameters.Count; i++)
            {
                Parameter parameter = parameters[i];
                BPMDBParameter param = new BPMDBParameter(parameter.Name, parameter.Type, values[i]);
                collection.Add(param);
            }
            return collection;
        }
        internal BPMCommandType BPMSelectCommandType
        {
            get
            {
                // Only Query maps to Query. Every other value of the enum maps to StoreProcedure.
                if (SelectCommandType == BPMDataSourceCommandType.Query)
                {
                    return BPMCommandType.Query;
                }
                return BPMCommandType.StoreProcedure;
            }
        }
    }

}
