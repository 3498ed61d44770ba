namespace DynamicMeshSystem {

    /// <summary> Represents a container which contains mesh geometry. </summary>
    public interface DynamicContainer {
        
        /// <summary>
        /// Prepares the container for new request, (resetting counters, removing objects,
        /// generating new randomized data, whatever else needed to set the container
        /// up for the next batch)
        /// </summary>
        void PrepareForRequest();
    }
}
