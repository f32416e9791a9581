using System;
using System.ComponentModel;
using Newtonsoft.Json;
using SQLite;

namespace FENTARO.StudentApp
{
    /// <summary>
    /// A row of an Azure Mobile Apps offline sync table.
    /// </summary>
    public class BaseModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("updatedAt")]
        public DateTimeOffset? UpdatedAt { get; set; }
    }

    /// <summary>
    /// A sync row a list lets the user select; the row shows its actions while selected.
    /// </summary>
    public class SelectableModel : BaseModel, INotifyPropertyChanged
    {
        bool selected;
        [JsonIgnore]
        public bool isSelected
        {
            get { return selected; }
            set
            {
                selected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(isSelected)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A row of the app's own SQLite file. Id is the server's id, LocalId the row's key here.
    /// </summary>
    public class LocalDBBaseModel : INotifyPropertyChanged
    {
        [PrimaryKey, AutoIncrement]
        public int LocalId { get; set; }

        public string Id { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void SetPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
