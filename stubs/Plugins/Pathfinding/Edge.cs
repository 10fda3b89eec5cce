// Stands in for the A* plug-in's Edge, which src/AstarProcess's CanSeeEdge holds (only as a type,
// with its nested OnLinePosition): a side of a line, the plug-in's name for where a point lies.
public class Edge
{
	public enum OnLinePosition { Left, On, Right }
}
