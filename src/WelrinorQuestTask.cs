	/// <summary>
	/// Holds one quest goal, matched by its type and an identifier string, and counts as complete
	/// once counter reaches endCounter.
	/// </summary>
	public class WelrinorQuestTask {
		public WelrinorQuestTask() {
			counter = 0;
		}

		public WelrinorQuestType type { get; set; }
		public string identifier { get; set; }
		public int counter { get; set; } 
		public int endCounter { get; set; } 

		public bool IsCompleted () {
			return counter >= endCounter;
		}

        public override string ToString()
        {
			return string.Format("[WelrinorQuestTask: type={0}, identifier={1}, counter={2}, endCounter={3}]", type, identifier, counter, endCounter);
        }
    }
