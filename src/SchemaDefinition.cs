public class SchemaDefinition
{
    public string Schema { get; set; }          //::Schema Name in Db
    public string TableName { get; set; }       //::Table Name in Db
    /// <summary>
    /// Built as "Schema.TableName"; brackets given in the input are kept.
    /// </summary>
    public string FullDefinition => string.Format("{0}.{1}", Schema, TableName);
}
