// The piano keys: MIDI note numbers, C3 to C6, s for sharp; codes of 1000 and up are tempo codes.
public enum SC
{
	C3 = 48, Cs3, D3, Ds3, E3, F3, Fs3, G3, Gs3, A3, As3, B3,
	C4 = 60, Cs4, D4, Ds4, E4, F4, Fs4, G4, Gs4, A4, As4, B4,
	C5 = 72, Cs5, D5, Ds5, E5, F5, Fs5, G5, Gs5, A5, As5, B5,
	C6
}
