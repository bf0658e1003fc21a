/*
 * Keeps the company and site name lists that the main window binds to, backed by database tables
 * reached through DataConnection. Companies is filled once in the constructor, and ReloadSites
 * rebuilds Sites for a chosen company. AddCompany and AddSite insert a row before appending the
 * same name to the matching list.
 */
using RenneRa;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace OneStopProgrammer.ViewModels
{
    public class MainWindowViewModel : INotifyPropertyChanged
    {
        public ObservableCollection<string> Companies { get; }
        public ObservableCollection<string> Sites { get; }


        public MainWindowViewModel()
        {
            try
            {
                // Entry 0 is "" so there is a blank choice; ReloadSites keeps it in Sites too. Both
                // lists are made before the query, so they exist even if it fails.
                Companies = new ObservableCollection<string>
                {
                    ""
                };
                Sites = new ObservableCollection<string>()
                {
                    ""
                };
                var cn = new DataConnection(ConfigData.ConnectionString);
                if (cn != null)
                {
                    // Reads the 회사명 column of every Company row with no filter. A null result
                    // makes the foreach throw, and the catch then leaves only the blank entry.
                    var tables = cn.QueryTable("Company", "회사명", null, null);
                    foreach (var table in tables)
                    {
                        Companies.Add(table);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors only reach debug output, so the view model is still built.
                Debug.WriteLine(e.Message);
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Rebuilds Sites as "" followed by the sites whose 회사명 equals company. A null or empty
        /// company, or a failed query, leaves only "". Always returns true.
        /// </summary>
        public bool ReloadSites(string company)
        {
            Sites.Clear();
            Sites.Add("");
            if (!string.IsNullOrEmpty(company))
            {
                var cn = new DataConnection(ConfigData.ConnectionString);
                if (cn != null)
                {
                    // The last two arguments filter on 회사명 equal to company. Unlike the
                    // constructor, nothing here catches an exception from the query.
                    var tables = cn.QueryTable("Site", "작업현장명", "회사명", company);
                    // A failed query gives null, which leaves only "".
                    foreach (var table in tables ?? new System.Collections.Generic.List<string>())
                    {
                        Sites.Add(table);
                    }
                }
            }
            OnPropertyChanged("Sites");
            return true;
        }

        /// <summary>
        /// A name is appended to Companies only after ExecuteCommand returns zero or more, and a
        /// negative result or an exception returns false and leaves the list unchanged. Existing
        /// names are not checked, so a repeated insert that the table accepts appears twice.
        /// </summary>
        public bool AddCompany(string company)
        {
            try
            {
                DataConnection db = new DataConnection(ConfigData.ConnectionString);
                // Doubling each single quote keeps a name like A'B inside the SQL literal as
                // typed. A null company interpolates as nothing and inserts an empty name.
                var cmd = $"INSERT INTO Company(회사명) VALUES('{company?.Replace("'", "''")}')";
                var ret = db.ExecuteCommand(cmd);
                if (ret < 0)
                {
                    return false;
                }

                Companies.Add(company);
                OnPropertyChanged("Companies");

                return true;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Same pattern as AddCompany for a company and site pair, and only the site name is
        /// appended to Sites.
        /// </summary>
        public bool AddSite(string company, string site)
        {
            try
            {
                DataConnection db = new DataConnection(ConfigData.ConnectionString);
                var cmd = $"INSERT INTO Site(회사명, 작업현장명) VALUES('{company?.Replace("'", "''")}', '{site?.Replace("'", "''")}')";
                var ret = db.ExecuteCommand(cmd);
                if (ret < 0)
                {
                    return false;
                }

                Sites.Add(site);
                OnPropertyChanged("Sites");
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return false;
            }

            return true;
        }
    }

}
