// The data classes that JSONReader fills.
public interface IBaseDataObject {
}

public class GoldDoubleItem : IBaseDataObject {

	// Windows "HH:mm-HH:mm", separated by ';'.
	public string open_time_slot {get;set;}

	public float open_rate {get;set;}
}
