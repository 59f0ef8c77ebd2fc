namespace PersonalLibrary {

    // xml01_DataReader constructs it and calls nothing on it.
    public class Decoder {
    }

}
