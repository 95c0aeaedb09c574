/*
 * SimpleSQL row keyed by a required integer ID, with size, cost and name.
 */
using SimpleSQL;

public class IAPCost
{
    [NotNull]
    [PrimaryKey]
    public int ID { get; set; }
    public int Size { get; set; }
    public int Cost { get; set; }
   	public string Name {get;set;}
}
