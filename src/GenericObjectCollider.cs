/// <summary>
/// Holds a tag and a trigger name, read-only after construction, plus an optional debuffs node that
/// stays null under the two-argument constructor.
/// </summary>
public class GenericObjectCollider
{
	string tag;
	string trigger;
	
	JSONNode debuffs;
	
	public GenericObjectCollider(string tag, string trigger){
		this.tag = tag;
		this.trigger = trigger;
	}
	
	public GenericObjectCollider(string tag, string trigger, JSONNode debuffs){
		this.tag = tag;
		this.trigger = trigger;
		this.debuffs = debuffs;
	}
	
	public string Tag{
		get{return tag;}
	}
	
	public string Trigger{
		get{return trigger;}
	}
	
	public JSONNode Debuffs{
		get{return debuffs;}
	}
}
